/*
 * Restricts a TextBox to numeric characters. Typed text is blocked in the preview stage by marking
 * the event handled. A paste is cancelled when the data has no text format or when its text
 * contains any non-numeric character.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;

namespace QuaroLin.Views.Behavior
{

    class OnlyNumericValueTextBoxBehavior : Behavior<TextBox>
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.PreviewTextInput += AssociatedObject_PreviewTextInput;
            DataObject.AddPastingHandler(this.AssociatedObject, new DataObjectPastingEventHandler(AssociatedObject_PastingHandler));

        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.PreviewTextInput -= AssociatedObject_PreviewTextInput;
            // A new delegate over the same method removes the one added earlier, because delegate
            // equality compares target and method.
            DataObject.RemovePastingHandler(this.AssociatedObject, new DataObjectPastingEventHandler(AssociatedObject_PastingHandler));
        }


        /// <summary>
        /// char.IsNumber accepts any Unicode numeric character, such as full-width digits or '½',
        /// not only 0-9. An empty string counts as all numbers.
        /// </summary>
        private bool IsAllNumber(string text)
        {
            return !text.Any(c => !char.IsNumber(c));
        }

        private void AssociatedObject_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if(IsAllNumber(e.Text) == false)//数字以外の文字が入ってきたら入力させない
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// The paste goes ahead only if neither check cancels it.
        /// </summary>
        private void AssociatedObject_PastingHandler(object sender, DataObjectPastingEventArgs e)
        {
            if(e.DataObject.GetDataPresent(DataFormats.Text) == false)
            {
                e.CancelCommand();
                return;
            }
            var changedText = System.Convert.ToString(e.DataObject.GetData(DataFormats.Text));//取得する文字
            if (IsAllNumber(changedText) == false)//数字以外の文字が入ってきたらキャンセルする
            {
                e.CancelCommand();
                return;
            }
        }
    }
}
