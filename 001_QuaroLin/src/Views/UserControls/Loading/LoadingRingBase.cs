using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace QuaroLin.Views.UserControls.Loading
{
    /// <summary>
    /// Base of the loading rings: a canvas as content that the subclass fills with shapes for the current size,
    /// and an animation that runs only while the control is visible.
    /// </summary>
    public abstract class LoadingRingBase : ContentControl
    {
        protected Canvas _canvas = new Canvas { Width = 0, Height = 0 };
        protected Brush _ringFill = Brushes.SteelBlue;
        protected Brush _ringStroke = Brushes.Transparent;

        /// <summary>True while the control is visible; then the current storyboard is running.</summary>
        protected bool _loading;
        protected Storyboard _animStoryboard;

        /// <summary>Seconds for one turn of the animation.</summary>
        protected double _duration = 1.2;

        protected LoadingRingBase()
        {
            this.Focusable = false;
            this.IsTabStop = false;
            this.Content = _canvas;
            this.SizeChanged += (sender, e) => Init(e.NewSize.Width, e.NewSize.Height);
            this.IsVisibleChanged += (sender, e) => SetLoading((bool)e.NewValue);
        }

        protected void Init(double width, double height)
        {
            _canvas.Width = width;
            _canvas.Height = height;
            AddChildren(width, height);
        }

        private void SetLoading(bool loading)
        {
            if (_animStoryboard != null)
            {
                if (loading)
                {
                    _animStoryboard.Begin();
                }
                else if (_loading)
                {
                    _animStoryboard.Stop();
                }
            }
            _loading = loading;
        }

        protected abstract void AddChildren(double width, double height);

        protected abstract void UpdateAnimation();
    }
}
