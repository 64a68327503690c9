/*
 * Abstract loading ring whose Shape children light in a rotating pattern. Count is mirrored into
 * _count, and each change passes the current canvas size to Init. UpdateAnimation builds one
 * stepped opacity animation per Shape and starts the storyboard only while loading.
 */
#region

using System;
using System.Windows;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Brush = System.Windows.Media.Brush;
using Panel = System.Windows.Controls.Panel;

#endregion

namespace QuaroLin.Views.UserControls.Loading
{
	public abstract class LoadingSegments : LoadingRingBase
	{
		private static readonly DependencyProperty _countProperty = DependencyProperty.Register("Count", typeof(int), typeof(LoadingSegments),
			new UIPropertyMetadata(16, (o, e) =>
			{
				var target = o as LoadingSegments;
				if(target != null)
				{ target.OnCountChanged((int)e.OldValue, (int)e.NewValue); }
			}));

		/// <summary>
		/// This mirrors Count, starting at the registered default of 16, so the animation code
		/// reads the field instead of the dependency property.
		/// </summary>
		protected int _count = (int)_countProperty.DefaultMetadata.DefaultValue;

		protected void OnCountChanged(int oldValue, int newValue)
		{
			if(oldValue == newValue)
			{ return; }
			_count = newValue;
			Init(_canvas.Width, _canvas.Height);
		}

		public int Count
		{
			get { return (int)GetValue(_countProperty); }
			set { SetValue(_countProperty, value); }
		}

		protected override void UpdateAnimation()
		{
			int childCount = _canvas.Children.Count;
			if(_loading && _animStoryboard != null)
			{ _animStoryboard.Stop(); }

			double[] values = new double[_count];
			const double exp = 1;
			// Dividing by length minus 0.5 keeps the last value above zero. With 16 segments the
			// step is 1/15.5, so opacities run from 1 down to about 0.03, and exp 1 makes the
			// falloff linear.
			double step = 1d / (values.Length - 0.5d);

			for(int i = 0; i < values.Length; i++)
			{ values[i] = 1 - Math.Pow(step * i, exp); }

			// Only Shape children advance this index, and shapes beyond _count reuse the values by
			// modulo.
			int aIndex = 0;
			_animStoryboard = new Storyboard();
			foreach(object o in _canvas.Children)
			{
				if(o is Shape)
				{
					Shape shape = (Shape)o;
					shape.Opacity = values[aIndex % values.Length];
					DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
					animation.Duration = new Duration(TimeSpan.FromSeconds(_duration));
					for(int i = 0; i < values.Length; i++)
					{
						// Shape k gets the value at index (i + count - k) mod count, so it is
						// fully opaque at keyframe k. The bright segment therefore moves one shape
						// per 1/count of the duration.
						animation.KeyFrames.Add(
							new DiscreteDoubleKeyFrame(values[(i + (_count - aIndex)) % values.Length],
								KeyTime.FromPercent((double)i / values.Length)));
					}

					Storyboard.SetTarget(animation, shape);
					Storyboard.SetTargetProperty(animation, new PropertyPath(nameof(Opacity)));
					_animStoryboard.Children.Add(animation);
					aIndex++;
				}
			}
			_animStoryboard.AutoReverse = false;
			_animStoryboard.RepeatBehavior = RepeatBehavior.Forever;

			if(_loading)
			{ _animStoryboard.Begin(); }
		}
	}
}
