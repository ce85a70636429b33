/*
 * Arranges visible children left to right in rows, wrapping to a new row when the next child would
 * pass the available width, and shifts the rows sideways by one shared offset. OnMeasure measures
 * each child that is not Gone, computes one row height shared by all rows and stores it in
 * line_height. OnLayout reuses those measured sizes and that height, so a measure pass must come
 * before layout. Spacing comes from each child's own LayoutParams, and children given other
 * parameter types are converted to this type with zero spacing.
 */
using System;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using DigitalRubyShared;

namespace com.digitalruby.youdoodle
{
    public class FlowLayout : ViewGroup
    {
        /// <summary>
        /// Tallest child height plus its vertical spacing, taken from the last OnMeasure; OnLayout
        /// moves every row down by this same amount.
        /// </summary>
        private int line_height;

        /// <summary>
        /// Per-child spacing read by both passes; the horizontal spacing after a child is added
        /// even when that child ends a row.
        /// </summary>
        public class LayoutParams : ViewGroup.LayoutParams
        {
            public readonly int horizontal_spacing;
            public readonly int vertical_spacing;

            /**
             * @param horizontalSpacing Pixels between items, horizontally
             * @param verticalSpacing Pixels between items, vertically
             */
            public LayoutParams(int horizontalSpacing, int verticalSpacing, int width, int height) :
                    base(width, height)
            {
                this.horizontal_spacing = horizontalSpacing;
                this.vertical_spacing = verticalSpacing;
            }
        }

        public FlowLayout(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        private void Initialize()
        {

        }

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            // Available content box. Example with no padding and a width of 300: three 100-pixel
            // children with horizontal spacing 10 move xpos through 0, 110 and 220, and the third
            // wraps because 220 + 100 > 300.
            int width = MeasureSpec.GetSize(widthMeasureSpec) - PaddingLeft - PaddingRight;
            int height = MeasureSpec.GetSize(heightMeasureSpec) - PaddingTop - PaddingBottom;
            int count = ChildCount;
            int line_height = 0;

            int xpos = PaddingLeft;
            int ypos = PaddingTop;

            int childHeightMeasureSpec;
            // An AtMost height caps each child at the available height; Exactly and Unspecified
            // both let children choose their own height.
            if (MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.AtMost)
            {
                childHeightMeasureSpec = MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.AtMost);
            }
            else
            {
                childHeightMeasureSpec = MeasureSpec.MakeMeasureSpec(0, MeasureSpecMode.Unspecified);
            }

            for (int i = 0; i < count; i++)
            {
                View child = GetChildAt(i);
                if (child.Visibility != ViewStates.Gone)
                {
                    // The cast relies on CheckLayoutParams having put every child onto this
                    // LayoutParams type.
                    LayoutParams lp = (LayoutParams)child.LayoutParameters;

                    child.Measure(MeasureSpec.MakeMeasureSpec(width, MeasureSpecMode.AtMost), childHeightMeasureSpec);
                    int childw = child.MeasuredWidth;
                    // A running maximum across all rows, not per row, so OnLayout also uses the
                    // final value for rows measured before a taller child appeared.
                    line_height = Math.Max(line_height, child.MeasuredHeight + lp.vertical_spacing);

                    if (xpos + childw > width)
                    {
                        xpos = PaddingLeft;
                        ypos += line_height;
                    }

                    xpos += childw + lp.horizontal_spacing;
                }
            }
            this.line_height = line_height;

            // Unspecified takes the content height; AtMost shrinks to the content only when it is
            // smaller than the limit; Exactly keeps the given size minus padding.
            if (MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.Unspecified)
            {
                height = ypos + line_height;
            } 
            else if (MeasureSpec.GetMode(heightMeasureSpec) == MeasureSpecMode.AtMost && (ypos + line_height) < height)
            {
                height = ypos + line_height;
            }
            SetMeasuredDimension(width, height);
        }

        protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
        {
            // Spacing defaults to zero here and in GenerateLayoutParams, which keeps only the
            // width and height of the parameters it converts.
            return new LayoutParams(0, 0, 0, 0);
        }

        protected override ViewGroup.LayoutParams GenerateLayoutParams(ViewGroup.LayoutParams p)
        {
            return new LayoutParams(0, 0, p.Width, p.Height);
        }

        protected override bool CheckLayoutParams(ViewGroup.LayoutParams p)
        {
            return (p is LayoutParams);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // This first pass walks only the first row, trailing spacing included, to find the
            // horizontal offset.
            int count = ChildCount;
            int width = r - l;
            int xpos = PaddingLeft;
            int ypos = PaddingTop;

            // center the line
            int center;
            for (int i = 0; i < count; i++)
            {
                View child = GetChildAt(i);
                if (child.Visibility != ViewStates.Gone)
                {
                    int childWidth = child.MeasuredWidth;
                    LayoutParams lp = (LayoutParams)child.LayoutParameters;
                    if (xpos + childWidth > width)
                    {
                        break;
                    }
                    xpos += childWidth + lp.horizontal_spacing;
                }
            }
            // Example: on a 300-pixel-wide view with no padding the first row ends at xpos 220, so
            // center is 40 and every row starts 40 pixels in, even rows of a different width.
            center = (r - l - xpos) / 2;
            xpos = PaddingLeft + center;

            for (int i = 0; i < count; i++)
            {
                View child = GetChildAt(i);
                if (child.Visibility != ViewStates.Gone)
                {
                    int childWidth = child.MeasuredWidth;
                    int childHeight = child.MeasuredHeight;
                    LayoutParams lp = (LayoutParams)child.LayoutParameters;

                    // A wrapped row goes back to the first row's start offset and moves down by
                    // line_height.
                    if (xpos + childWidth > width)
                    {
                        xpos = PaddingLeft + center;
                        ypos += line_height;
                    }

                    child.Layout(xpos, ypos, xpos + childWidth, ypos + childHeight);
                    xpos += childWidth + lp.horizontal_spacing;
                }
            }
        }
    }
}
