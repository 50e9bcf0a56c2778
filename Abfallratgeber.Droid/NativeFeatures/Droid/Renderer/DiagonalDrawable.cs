/*
 * Paints a background for one or more waste types. The first type fills the whole canvas, and each
 * further type is drawn as a region cut off by a diagonal, with the diagonals moving from the
 * top-left corner toward the bottom-right. Draw paints the base layer, then passes each later type
 * with a growing offset to FillPath. FillPath picks paint settings from the type's border type and
 * traces the region. Both methods share one Paint and one Path, so every use resets the path and
 * overwrites the paint settings it needs.
 */
using Abfallratgeber.Models;
using Abfallratgeber.Models.Enum;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Xamarin.Forms.Platform.Android;

namespace NativeFeatures.Droid.Renderer
{
    public class DiagonalDrawable : ColorDrawable
    {
        /// <summary>
        /// Types to paint in layer order, with index 0 as the full background; when it is null or
        /// empty, only the base ColorDrawable drawing happens.
        /// </summary>
        private WasteType[] _wasteTypes;

        /// <summary>
        /// The path and the paint are reused on every draw rather than allocated each time, so each
        /// use must reset the path and set its own style, color and effect first.
        /// </summary>
        private Path mPath = new Path();
        private Paint mPaint = new Paint(PaintFlags.AntiAlias);

        /// <summary>
        /// Leaves the type list null, so Draw paints only what ColorDrawable paints.
        /// </summary>
        public DiagonalDrawable()
        {

        }

        public DiagonalDrawable(WasteType[] wasteTypes)
        {
            _wasteTypes = wasteTypes;
        }

        public override void Draw(Canvas canvas)
        {

            base.Draw(canvas);

            if (_wasteTypes != null && _wasteTypes.Length > 0)
            {
                // Only Dashed types draw with the dash effect; every draw starts without it.
                mPaint.SetPathEffect(null);
                // The first type always floods the canvas with its background color. Dashed and
                // Solid then also stroke a rectangle along the canvas edges in the border color, 5
                // dp wide; Dashed uses 10 dp dashes with 5 dp gaps.
                switch (_wasteTypes[0].BorderType)
                {
                    case BorderTypeEnum.Standard:
                        canvas.DrawColor(_wasteTypes[0].BackgroundColor.ToAndroid());
                        break;
                    case BorderTypeEnum.Dashed:
                        canvas.DrawColor(_wasteTypes[0].BackgroundColor.ToAndroid());
                        mPaint.Color = _wasteTypes[0].BorderColor.ToAndroid();
                        mPaint.SetStyle(Paint.Style.Stroke);
                        mPaint.StrokeWidth = TypedValue.ApplyDimension(ComplexUnitType.Dip, 5, Android.App.Application.Context.Resources.DisplayMetrics);
                        mPaint.SetPathEffect(new DashPathEffect(new float[] { TypedValue.ApplyDimension(ComplexUnitType.Dip, 10, Android.App.Application.Context.Resources.DisplayMetrics), TypedValue.ApplyDimension(ComplexUnitType.Dip, 5, Android.App.Application.Context.Resources.DisplayMetrics) }, 0));
                        mPath.Reset();
                        mPath.MoveTo(0, 0);
                        mPath.LineTo(0, canvas.Height);
                        mPath.LineTo(canvas.Width, canvas.Height);
                        mPath.LineTo(canvas.Width, 0);
                        mPath.LineTo(0, 0);
                        canvas.DrawPath(mPath, mPaint);
                        break;
                    case BorderTypeEnum.Solid:
                        canvas.DrawColor(_wasteTypes[0].BackgroundColor.ToAndroid());
                        mPaint.Color = _wasteTypes[0].BorderColor.ToAndroid();
                        mPaint.SetStyle(Paint.Style.Stroke);
                        mPaint.StrokeWidth = TypedValue.ApplyDimension(ComplexUnitType.Dip, 5, Android.App.Application.Context.Resources.DisplayMetrics);
                        mPath.Reset();
                        mPath.MoveTo(0, 0);
                        mPath.LineTo(0, canvas.Height);
                        mPath.LineTo(canvas.Width, canvas.Height);
                        mPath.LineTo(canvas.Width, 0);
                        mPath.LineTo(0, 0);
                        canvas.DrawPath(mPath, mPaint);
                        break;
                }

                if (_wasteTypes.Length > 1)
                {                
                    // Integer step that splits twice the width into one part per type. Example:
                    // width 300 with three types gives a step of 200, so the offsets are 200 and
                    // 400. On a 300 by 300 canvas the first region lies beyond the line from
                    // (200,0) to (0,200), and the second lies beyond the line from (300,100) to
                    // (100,300).
                    int offsetSize = canvas.Width * 2 / _wasteTypes.Length;
                    int offset = offsetSize;
                    for (int i = 1; i < _wasteTypes.Length; i++)
                    {                         
                        // Each later region is painted over the earlier ones, so an earlier type
                        // stays visible only in the strip between two diagonals.
                        FillPath(canvas, offset, _wasteTypes[i]);
                        offset += offsetSize;
                    }                 
                }
            }
        }

        /// <summary>
        /// Draws the part of the canvas beyond the diagonal for this offset, styled by border type:
        /// Standard fills it with the background color, while Dashed and Solid only stroke its
        /// outline in the border color.
        /// </summary>
        private void FillPath(Canvas canvas, int offset, WasteType wasteType)
        {
            // Clears any dash effect left on the shared paint by an earlier layer.
            mPaint.SetPathEffect(null);
            switch (wasteType.BorderType)
            {
                case BorderTypeEnum.Standard:
                    mPaint.Color = wasteType.BackgroundColor.ToAndroid();
                    mPaint.SetStyle(Paint.Style.Fill);
                    break;
                case BorderTypeEnum.Dashed:
                    mPaint.Color = wasteType.BorderColor.ToAndroid();
                    mPaint.SetStyle(Paint.Style.Stroke);
                    mPaint.StrokeWidth = TypedValue.ApplyDimension(ComplexUnitType.Dip, 5, Android.App.Application.Context.Resources.DisplayMetrics);
                    mPaint.SetPathEffect(new DashPathEffect(new float[] { TypedValue.ApplyDimension(ComplexUnitType.Dip, 10, Android.App.Application.Context.Resources.DisplayMetrics), TypedValue.ApplyDimension(ComplexUnitType.Dip, 5, Android.App.Application.Context.Resources.DisplayMetrics) }, 0));
                    break;
                case BorderTypeEnum.Solid:
                    mPaint.Color = wasteType.BorderColor.ToAndroid();
                    mPaint.SetStyle(Paint.Style.Stroke);
                    mPaint.StrokeWidth = TypedValue.ApplyDimension(ComplexUnitType.Dip, 5, Android.App.Application.Context.Resources.DisplayMetrics);
                    break;
            }

            mPath.Reset();
            // When the offset equals the width, the diagonal runs from the top-right corner to the
            // bottom-left corner, leaving the lower-right triangle.
            if (offset == canvas.Width)
            {
                mPath.MoveTo(canvas.Width, 0);
                mPath.LineTo(0, canvas.Height);

                mPath.LineTo(canvas.Width, canvas.Height);
                mPath.LineTo(canvas.Width, 0);
            }
            else if (offset < canvas.Width)
            {
                // When the offset is short of the width, the line from (offset,0) to (0,offset)
                // cuts off a top-left triangle, and the rest of the canvas is traced as a
                // five-sided region.
                mPath.MoveTo(offset, 0);
                mPath.LineTo(0, offset);

                mPath.LineTo(0, canvas.Height);

                mPath.LineTo(canvas.Width, canvas.Height);
                mPath.LineTo(canvas.Width, 0);
                mPath.LineTo(offset, 0);
            }
            else if (offset > canvas.Width)
            {
                // When the offset is past the width, only a bottom-right triangle is traced, from
                // the right edge at y = offset - height to the bottom edge at x = offset - width.
                mPath.MoveTo(canvas.Width, offset - canvas.Height);
                mPath.LineTo(offset - canvas.Width, canvas.Height);
                mPath.LineTo(canvas.Width, canvas.Height);
                mPath.MoveTo(canvas.Width, offset - canvas.Height);
            }
            canvas.DrawPath(mPath, mPaint);
        }
    }

}
