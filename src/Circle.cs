/*
 * Holds a circular mark as a center point and radius; MarkImage edits these objects in place and
 * ShakeImageUtility distorts the pixels inside them.
 */
using System.Windows;

namespace ImageShaker
{
    public class Circle
    {
        /// <summary>
        /// 圆心
        /// </summary>
        private Point _center;

        public Point Center
        {
            get { return _center; }
            set { _center = value; }
        }

        /// <summary>
        /// 半径
        /// </summary>
        private double _radius = 0.0;

        public double Radius
        {
            get { return _radius; }
            set { _radius = value; }
        }

        /// <summary>
        /// The parameterless form leaves the center at (0,0) and the radius at zero.
        /// </summary>
        public Circle()
        {
        }

        public Circle(Point center, double radius)
        {
            _center = center;
            _radius = radius;
        }
    }
}
