/*
 * Builds clipping regions shaped as rounded rectangles or capsules. GetRoundedRect picks a plain
 * rectangle, a capsule or four corner arcs, depending on how the radius compares with the
 * rectangle's shorter side. Each shape is traced as a closed GraphicsPath that is turned into a
 * Region. The path is disposed once the Region has been created.
 */
using System;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace SolutionCenter.DataClasses
{
    /// <summary>
    /// Organisation object which generates a coordinated object for clips with rounded rectangles
    /// </summary>
    public class RoundedRectangleRegion
    {
        #region constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public RoundedRectangleRegion()
        { }
        #endregion

        #region public methods
        /// <summary>
        /// Public method to get a rounded rect as region
        /// </summary>
        /// <param name="BaseRect"></param>
        /// <param name="Radius"></param>
        /// <returns></returns>
        public Region GetRoundedRect(RectangleF BaseRect, int Radius)
        {
            // For a 100×40 rectangle, radius 0 gives a plain rectangle, and radius 20 or more
            // reaches half of 40, so the rounded ends would meet and a capsule is returned
            // instead.
            if (Radius <= 0)
                return new Region(BaseRect);

            else if (Radius >= (Math.Min(BaseRect.Width, BaseRect.Height) / 2.0))
                return GetCapsule(BaseRect);

            else
            {
                // One square of twice the radius is moved clockwise from corner to corner. Each
                // arc sweeps 90 degrees, starting at 180 (left), then 270 (top), 0 (right) and 90
                // (bottom).
                float Diameter = Radius + Radius;
                RectangleF ArcRect = new RectangleF(BaseRect.Location, new SizeF(Diameter, Diameter));
                GraphicsPath Path = new GraphicsPath();

                //top Left
                Path.AddArc(ArcRect, 180, 90); ArcRect.X = BaseRect.Right - Diameter;

                //top Right
                Path.AddArc(ArcRect, 270, 90); ArcRect.Y = BaseRect.Bottom - Diameter;

                //bottom Right
                Path.AddArc(ArcRect, 0, 90); ArcRect.X = BaseRect.Left;

                //bottom Left
                Path.AddArc(ArcRect, 90, 90);

                // Closing the figure adds the straight edges that join the last arc to the first.
                Path.CloseFigure();
                // The path is disposed when this block is left, after the Region has been built
                // from it.
                using (Path)
                {
                    return new Region(Path);
                }
            }
        }

        /// <summary>
        /// Public method to get a capsule cliping for sections
        /// </summary>
        /// <param name="BaseRect"></param>
        /// <returns></returns>
        public Region GetCapsule(RectangleF BaseRect)
        {
            float Diameter;
            RectangleF ArcRect;
            GraphicsPath Path = new GraphicsPath();

            try
            {
                // For a wide 100×40 rectangle, the diameter is 40. A left half-circle at x=0 is
                // swept from 90 to 270, and a right one at x=60 from 270 onward. CloseFigure then
                // joins them with the top and bottom lines.
                if (BaseRect.Width > BaseRect.Height)
                {
                    Diameter = BaseRect.Height;
                    ArcRect = new RectangleF(BaseRect.Location, new SizeF(Diameter, Diameter));
                    Path.AddArc(ArcRect, 90, 180);
                    ArcRect.X = BaseRect.Right - Diameter;
                    Path.AddArc(ArcRect, 270, 180);
                }
                else if (BaseRect.Height > BaseRect.Width)
                {
                    // For a tall rectangle, the half-circles are stacked at the top and bottom
                    // instead, with the width as diameter.
                    Diameter = BaseRect.Width;
                    ArcRect = new RectangleF(BaseRect.Location, new SizeF(Diameter, Diameter));
                    Path.AddArc(ArcRect, 180, 180);
                    ArcRect.Y = BaseRect.Bottom - Diameter;
                    Path.AddArc(ArcRect, 0, 180);
                }
                else
                {
                    // Equal sides give a circle.
                    Path.AddEllipse(BaseRect);
                }
            }
            catch (Exception)
            {
                // If building the arcs throws, an ellipse over the rectangle is used instead.
                Path.AddEllipse(BaseRect);
            }
            finally
            {
                // This runs on every branch, closing the arcs or ellipse into one figure.
                Path.CloseFigure();
            }

            using (Path)
            {
                return new Region(Path);
            }
        }
        #endregion
    }
}
