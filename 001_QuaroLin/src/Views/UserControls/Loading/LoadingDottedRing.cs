/*
 * Lays out the loading indicator as _count equal dots spaced evenly around a ring centred in the
 * given size, then restarts the animation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace QuaroLin.Views.UserControls.Loading
{
	public class LoadingDottedRing : LoadingSegments
	{
		protected override void AddChildren(double width, double height)
		{
			_canvas.Children.Clear();
			double angle = 0;
			double angleSpacing = 2.0d * Math.PI / _count;
			// For example, with 8 dots in a 100×80 area, each dot radius is 80/10 = 8 and the ring
			// radius is 40 − 8 = 32, so the dots stay inside the shorter side.
			double ellipseRadius = Math.Min(width, height) / (_count + 2);
			double ringRadius = Math.Min(width, height) / 2 - ellipseRadius;
			double centerX = width / 2;
			double centerY = height / 2;

			for (int i = 0; i < _count; i++)
			{
				double x = centerX + ringRadius * Math.Cos(angle);
				double y = centerY + ringRadius * Math.Sin(angle);
				Ellipse el = new Ellipse();
				el.Width = ellipseRadius * 2;
				el.Height = ellipseRadius * 2;
				el.Fill = _ringFill;
				el.Stroke = _ringStroke;
				Canvas.SetLeft(el, x - ellipseRadius);
				Canvas.SetTop(el, y - ellipseRadius);
				_canvas.Children.Add(el);
				angle += angleSpacing;
			}
			UpdateAnimation();
		}
	}
}
