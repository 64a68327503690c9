// Stand-in for System.Windows.Interactivity: Behavior<T> and the attached Interaction.Behaviors collection that XAML fills.
using System.Collections.ObjectModel;

namespace System.Windows.Interactivity
{
    /// <summary>A behavior that can be attached to one DependencyObject.</summary>
    public abstract class Behavior : DependencyObject
    {
        protected DependencyObject AssociatedObjectBase { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObjectBase = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObjectBase = null;
        }

        protected virtual void OnAttached() { }

        protected virtual void OnDetaching() { }
    }

    /// <summary>A behavior for objects of type T.</summary>
    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject => (T)AssociatedObjectBase;
    }

    /// <summary>The behaviors of one object: attaches each added behavior to it, detaches each removed one.</summary>
    public class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject owner;

        internal BehaviorCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(owner);
        }

        protected override void SetItem(int index, Behavior item)
        {
            this[index].Detach();
            base.SetItem(index, item);
            item.Attach(owner);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Detach();
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (var item in this)
            {
                item.Detach();
            }
            base.ClearItems();
        }
    }

    /// <summary>The attached property Interaction.Behaviors.</summary>
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction));

        /// <summary>The object's behaviors, created on the first call.</summary>
        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}
