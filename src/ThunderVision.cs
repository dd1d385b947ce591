/*
 * Finds rectangular targets in a 320-640 by 240-480 RGB frame. It first marks each pixel whose
 * colour passes fixed green, red and blue thresholds, then finds horizontal bands of marked rows,
 * splits each band into runs of marked columns, and tightens each run to a box with width, height
 * and edge-slope figures. The stages must run in order: ConvertRgbToMono, CalcTargetRows,
 * CalcTargetColumns, then CalcTargets. Each one reads what the previous one left in the shared
 * mask, the band list, the target list and a single scratch histogram whose meaning changes from
 * stage to stage. The pointer overload of ProcessImage returns the target count. The array
 * overload can also write a bitmap of each stage and a text report of the final targets.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;

namespace SelmeNex
{
    /// <summary>
    /// One instance holds every buffer for one frame. ConvertRgbToMono calls Init, so each
    /// conversion discards the previous frame's results.
    /// </summary>
    public class ThunderVision
    {
        #region Internal Variables

        // RGB Threshold values
        private const int GREEN_THRESHOLD = 110;
        /// <summary>
        /// A pixel is marked only if G is at least GREEN_THRESHOLD, R is more than RED_DELTA below
        /// G, and B lies between BLUE_THRESHOLD and G + BLUE_DELTA. For example, R=40, G=150, B=120
        /// passes, while R=120, G=150 fails because 120 is not below 100.
        /// </summary>
        private const int RED_DELTA = 50;
        private const int BLUE_THRESHOLD = 40;
        private const int BLUE_DELTA = 10;

        // Target Detection values
        private const int MIN_PIXELS_ROW_320 = 3;
        /// <summary>
        /// The average marked pixels per row must exceed this value, so an average of exactly 5
        /// fails at 640 width. The 320 values apply only when the width is exactly 320.
        /// </summary>
        private const int MIN_PIXELS_ROW_640 = 5;

        /// <summary>
        /// A band of marked rows shorter than this is dropped by CalcTargetRows.
        /// </summary>
        private const int MIN_HEIGHT_320 = 15;
        private const int MIN_HEIGHT_640 = 20;

        /// <summary>
        /// A column run narrower than this after merging is removed by FindTargets.
        /// </summary>
        private const int MIN_WIDTH_320 = 15;
        private const int MIN_WIDTH_640 = 20;

        // Internal variables
        private const int MAX_ROWS = 8;
        /// <summary>
        /// Number of accepted bands in rowInfo. Scanning stops once MAX_ROWS bands are kept.
        /// </summary>
        int rows;
        private const int MAX_TARGETS = 16;
        /// <summary>
        /// Count of valid entries in targetInfo across all bands; this is what the pointer
        /// ProcessImage returns.
        /// </summary>
        public int targets;
        int _imageWidth;
        int _imageHeight;
        /// <summary>
        /// These three per-frame limits are copied from the 320 or 640 constants by
        /// ConvertRgbToMono.
        /// </summary>
        int _pixelPerRow;
        int _minWidth;
        int _minHeight;
        /// <summary>
        /// Marked-pixel mask, 255 for a marked pixel and 0 otherwise, stored row by row with stride
        /// _imageWidth. At smaller sizes only the front of the buffer is used.
        /// </summary>
        byte[] monoImage = new byte[640 * 480];
        /// <summary>
        /// Scratch histogram shared by the stages. It holds marked pixels per image row after
        /// conversion, marked pixels per column in CreateRowHisto, the first marked column per row
        /// in FineTune, and the first marked row per column in CalcHeightAndTopEdge. Its 640
        /// entries cover both the widest row and the tallest column.
        /// </summary>
        int[] histogram = new int[640];
        ROW_INFO[] rowInfo = new ROW_INFO[MAX_ROWS];
        public TARGET_INFO[] targetInfo = new TARGET_INFO[MAX_TARGETS];

        const int MAX_TARGETS_TEST = 64;
        int targetsTest;
        /// <summary>
        /// Copy of each column run as first found, before merging and filtering; it feeds the 04gap
        /// bitmap.
        /// </summary>
        TARGET_INFO[] targetInfoTest = new TARGET_INFO[MAX_TARGETS_TEST];
        const int MAX_TARGETS_TEST_G = 64;
        int targetsTestG;
        /// <summary>
        /// Copy of targets after merging but before the density and width filter; it feeds the
        /// 05nog bitmap.
        /// </summary>
        TARGET_INFO[] targetInfoTestG = new TARGET_INFO[MAX_TARGETS_TEST_G];

        /// <summary>
        /// Used by the array ProcessImage to restore the buffer before each debug stage is painted.
        /// </summary>
        RGBValue[] _rgbValueOrig = null;

        #endregion

        /// <summary>
        /// Image data (32 bit ARGB)
        /// </summary>
        public struct RGBValue
        {
            /// <summary>
            /// The byte order B, G, R, alpha gives a 4-byte pixel, so a pointer to this type
            /// advances one pixel per increment.
            /// </summary>
            public byte B;
            public byte G;
            public byte R;
            public byte alpha;
        }

        /// <summary>
        /// Row information to decode image
        /// </summary>
        private struct ROW_INFO
        {
            /// <summary>
            /// Both bounds are inclusive image rows.
            /// </summary>
            public int top;
            public int bottom;
        } 

        /// <summary>
        /// Target Information extracted from image as raw data
        /// </summary>
        public struct TARGET_INFO
        {
            // Public variables
            public bool valid;
            /// <summary>
            /// Index of the band in rowInfo that this target came from.
            /// </summary>
            public int row;
            /// <summary>
            /// The left, right, top and bottom fields are inclusive pixel coordinates. They hold
            /// the band and column-run bounds after FindTargets, then are tightened to marked
            /// pixels by FineTune.
            /// </summary>
            public int left;
            public int right;
            public int top;
            public int bottom;
            /// <summary>
            /// Holds the run's marked-pixel count during FindTargets; FineTune resets it to the
            /// mean span width per row.
            /// </summary>
            public int avgWidth;
            public int avgHeight;
            public int maxWidth;
            public int maxHeight;
            /// <summary>
            /// Net count of changes in the first marked column over the middle half of rows: each
            /// step right subtracts one and each step left adds one.
            /// </summary>
            public int edgeLeft;
            /// <summary>
            /// Net count of changes in the first marked row over the middle half of columns: each
            /// step down adds one and each step up subtracts one.
            /// </summary>
            public int edgeTop;
        } 

        /// <summary>
        /// Class Constructor
        /// </summary>
        public ThunderVision()
        {
            Init();
        }

        // memcpy - Byte-wise copy between raw pointers
        // (used in "unsafe" sections)
        unsafe void memcpy(byte* dst, byte* src, int numBytes)
        {
            // Fast memory byte string copy using pointers
            for (int i = 0; i < numBytes; i++)
            {
                *dst = *src;
                dst++;
                src++;
            }
        }

        void ClearArray(byte[] buffer)
        {
            // Zero out specified memory (byte) array
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = 0;
            }
        }

        void ClearArray(int[] buffer)
        {
            // Zero out specified memory (int) integer array
            for (int i = 0; i < buffer.Length; i++)
            {
                buffer[i] = 0;
            }
        }

        /// <summary>
        /// Initialize internal variables
        /// </summary>
        private void Init()
        {
            // Clearing matters because conversion only writes 255 or increments, so leftovers from
            // an earlier frame would otherwise survive.
            ClearArray(histogram);
            ClearArray(monoImage);
            targets = 0;
            rows = 0;
            // These defaults are the 640 by 480 settings until ConvertRgbToMono applies the real
            // size.
            _imageWidth = 640;
            _imageHeight = 480;
            _pixelPerRow = MIN_PIXELS_ROW_640;
            _minWidth = MIN_WIDTH_640;
            _minHeight = MIN_HEIGHT_640;
            targetsTest = 0;
            targetsTestG = 0;
        }

        /// <summary>
        /// Take in RGB input data and process it to target list
        /// </summary>
        /// <param name="image"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns>Number of targets (2=success)</returns>
        public unsafe int ProcessImage(RGBValue* image, int width, int height)
        {
            // For a size outside 320-640 by 240-480 no stage runs and 0 is returned; the target
            // list has already been reset by Init.
            if (!ConvertRgbToMono(image, width, height))
            {
                return 0;
            }
            // Each stage depends on the previous one's output, so this order must be kept.
            CalcTargetRows();
            CalcTargetColumns();
            CalcTargets();

            return targets;
        }

        /// <summary>
        /// Convert from RGB to Mono values
        /// </summary>
        /// <param name="image"></param>
        /// <param name="width"></param>
        /// <param name="height"></param>
        /// <returns></returns>
        public unsafe bool ConvertRgbToMono(RGBValue* image, int width, int height)
        {
            // Init runs before the size check, so even a rejected frame clears the previous
            // results.
            Init();

            if ((width < 320) || (height < 240) || (width > 640) || (height > 480))
            {
                return false;                    // Bad size input
            }

            // Only an exact width of 320 selects the smaller limits; a width of 480, for example,
            // uses the 640 limits.
            if (width == 320)
            {
                _pixelPerRow = MIN_PIXELS_ROW_320;
                _minWidth = MIN_WIDTH_320;
                _minHeight = MIN_HEIGHT_320;
            }
            else
            {
                _pixelPerRow = MIN_PIXELS_ROW_640;
                _minWidth = MIN_WIDTH_640;
                _minHeight = MIN_HEIGHT_640;
            }
            _imageWidth = width;
            _imageHeight = height;
            // The input is read as one dense row-major block of width × height pixels with no row
            // padding.
            fixed (byte* p = &monoImage[0])
            {
                byte* ptrMono;
                int x;
                int y;

                ptrMono = p;
                for (y = 0; y < _imageHeight; ++y)
                {
                    for (x = 0; x < _imageWidth; ++x, ++ptrMono, ++image)
                    {
                        if ((image->G >= GREEN_THRESHOLD) && (image->R < image->G - RED_DELTA) && (image->B >= BLUE_THRESHOLD) && (image->B <= image->G + BLUE_DELTA))
                        {
                            *ptrMono = 255;
                            // histogram[y] becomes the marked-pixel count of image row y, which
                            // CalcTargetRows reads.
                            histogram[y]++;
                        }
                        else
                        {
                            // Unmarked pixels are zeroed in the caller's buffer. Marked pixels
                            // keep a G of at least 110, so afterwards G is 0 exactly for unmarked
                            // pixels, which the debug painters rely on.
                            image->R = image->G = image->B = 0;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Calculate target rows within an image
        /// Usually 3 rows
        /// </summary>
        public unsafe void CalcTargetRows()
        {
            int y;
            int count;
            // Resetting rows here means a repeat call rebuilds the bands from the current
            // histogram.
            rows = 0;

            // Find rows containing targets
            y = 0;
            fixed (int* p = &histogram[0])
            {
                int* ptrHist;
                ptrHist = p;
                while ((y < _imageHeight) && (rows < MAX_ROWS))
                {
                    // Skip rows with no marked pixels to reach the start of the next band.
                    while ((y < _imageHeight) && (*ptrHist == 0))
                    {
                        ++y;
                        ++ptrHist;
                    }
                    if (y == _imageHeight)
                    {
                        break;
                    }
                    // The band is written into the next free slot before it is judged; a rejected
                    // band is simply overwritten by the next one.
                    rowInfo[rows].top = y;

                    count = 0;
                    // A band is a run of consecutive rows that each hold at least one marked
                    // pixel; count totals those pixels.
                    while ((y < _imageHeight) && (*ptrHist != 0))
                    {
                        count += *ptrHist;
                        ++y;
                        ++ptrHist;
                    }
                    rowInfo[rows].bottom = y - 1;
                    // At 640 width, a band from row 100 to 129 with 300 pixels averages 10 per row
                    // and is 30 rows high, so it is kept. The same band with 90 pixels averages 3
                    // and is dropped.
                    if (((count / (rowInfo[rows].bottom - rowInfo[rows].top + 1)) > _pixelPerRow) && ((rowInfo[rows].bottom - rowInfo[rows].top + 1) >= _minHeight))
                    {
                        ++rows;
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the target list from scratch. For each band, CreateRowHisto fills the column
        /// histogram and FindTargets appends that band's targets. FindTargets is told where the
        /// band's entries begin, so merging never crosses bands.
        /// </summary>
        public void CalcTargetColumns()
        {
            targets = 0;
            targetsTest = 0;
            targetsTestG = 0;

            for (int r = 0; r < rows; r++)
            {
                CreateRowHisto(r);
                FindTargets(targets, r);
            }
        }

        /// <summary>
        /// Tightens and measures each target in place. FineTune must run first because
        /// CalcHeightAndTopEdge scans the box that FineTune tightened.
        /// </summary>
        public unsafe void CalcTargets()
        {
            for (int t = 0; t < targets; t++)
            {
                // Pinning the array element lets both helpers write directly into targetInfo[t].
                fixed (TARGET_INFO* ptr = &targetInfo[t])
                {
                    FineTune(ptr);
                    CalcHeightAndTopEdge(ptr);
                }
            }
        }

        /// <summary>
        /// Returns the smaller of numEntries and the target count, or the full count when the
        /// pointer is null; nothing is written through the pointer.
        /// </summary>
        private unsafe int GetTargetInfo(TARGET_INFO* targetInfoList, int numEntries)
        {
            if (targetInfoList == null)
            {
                return targets;
            }
            int count = numEntries;
            if (count > targets)
            {
                count = targets;
            }
            return count;
        }

        /// <summary>
        /// Tightens a target's box to its lit pixels and computes width statistics and edgeLeft.
        /// 641 and -1 start outside any valid column or row.
        /// </summary>
        private unsafe void FineTune(TARGET_INFO* targetInfo)
        {
            int x, y;
            int hLeft, hRight, left, right, top, bottom;
            bool inTarget = false;

            // histogram[y] will record the first marked column of image row y; rows with no marked
            // pixel keep 0.
            ClearArray(histogram);

            targetInfo->avgWidth = targetInfo->maxWidth = 0;

            left = 640 + 1;
            right = 0;
            top = -1;
            bottom = 0;

            // Each box row is scanned left to right. hLeft and hRight become its first and last
            // marked columns, even if unmarked gaps lie between them.
            for (y = targetInfo->top; y <= targetInfo->bottom; y++)
            {
                hLeft = 640 + 1;
                hRight = 0;
                inTarget = false;

                fixed (byte* p = &monoImage[y * _imageWidth + targetInfo->left])
                {
                    byte* ptrMono = p;
                    for (x = targetInfo->left; x <= targetInfo->right; x++, ptrMono++)
                    {
                        if (*ptrMono != 0)
                        {
                            if (!inTarget)
                            {
                                hLeft = x;
                                histogram[y] = x;
                            }
                            hRight = x;
                            inTarget = true;
                        }
                    }
                }
                if (inTarget)
                {
                    if (hLeft < left)
                    {
                        left = hLeft;
                    }
                    if (hRight > right)
                    {
                        right = hRight;
                    }
                    if (top == -1)
                    {
                        top = y;
                    }
                    bottom = y;
                    // maxWidth and the running avgWidth sum use the span from the first to the
                    // last marked pixel, gaps included.
                    if (hRight - hLeft + 1 > targetInfo->maxWidth)
                    {
                        targetInfo->maxWidth = hRight - hLeft + 1;
                    }
                    targetInfo->avgWidth += hRight - hLeft + 1;
                }
            }
            targetInfo->left = left;
            targetInfo->right = right;
            targetInfo->top = top;
            targetInfo->bottom = bottom;
            // The divisor counts every row between the new top and bottom, so a row with no marked
            // pixel lowers the average without adding width.
            targetInfo->avgWidth /= (bottom - top + 1);

            // calculate edge left
            x = 0;
            // A quarter of the height is skipped at each end. For a box from row 100 to 119 the
            // quarter is 5, so rows 105 to 114 are compared.
            y = (targetInfo->bottom - targetInfo->top + 1) >> 2;
            int lastRow = targetInfo->bottom - y;
            y += targetInfo->top;
            hLeft = histogram[y];
            while (y <= lastRow)
            {
                // For example, first columns 100, 101, 101, 102 give an edgeLeft of -2.
                if (histogram[y] > hLeft)
                {
                    --x;
                }
                else if (histogram[y] < hLeft)
                {
                    ++x;
                }
                hLeft = histogram[y];
                ++y;
            }
            targetInfo->edgeLeft = x;
        }

        /// <summary>
        /// Column-wise counterpart of FineTune. For each column of the tightened box it records the
        /// first and last marked rows, derives maxHeight and avgHeight, and counts the top-edge
        /// slope into edgeTop. The box itself is left unchanged.
        /// </summary>
        private unsafe void CalcHeightAndTopEdge(TARGET_INFO* targetInfo)
        {
            int x, y;
            int hTop = 0, hBottom = 0;
            bool inRow = false;

            targetInfo->avgHeight = 0;
            targetInfo->maxHeight = 0;
            ClearArray(histogram);

            for (x = targetInfo->left; x <= targetInfo->right; x++)
            {
                inRow = false;
                // The pointer steps by _imageWidth to walk down one column of the row-major mask.
                fixed (byte* p = &monoImage[targetInfo->top * _imageWidth + x])
                {
                    byte* ptrMono = p;
                    for (y = targetInfo->top; y <= targetInfo->bottom; y++, ptrMono += _imageWidth)
                    {
                        if (*ptrMono != 0)
                        {
                            if (!inRow)
                            {
                                hTop = y;
                                // histogram[x] records the first marked row of column x; columns
                                // with none keep 0.
                                histogram[x] = y;
                            }
                            hBottom = y;
                            inRow = true;
                        }
                    }
                }
                if (inRow)
                {
                    if (hBottom - hTop + 1 > targetInfo->maxHeight)
                    {
                        targetInfo->maxHeight = hBottom - hTop + 1;
                    }
                    targetInfo->avgHeight += hBottom - hTop + 1;
                }
            }
            // The average is taken over every column of the box, including columns with no marked
            // pixel.
            targetInfo->avgHeight /= (targetInfo->right - targetInfo->left + 1);

            // calculate edge top
            y = 0;
            // A quarter of the width is skipped at each end. For a box 40 columns wide, the 20
            // columns from left+10 to right-10 are compared.
            x = (targetInfo->right - targetInfo->left + 1) >> 2;
            int lastColumn = targetInfo->right - x;
            x += targetInfo->left;
            hTop = histogram[x];
            while (x <= lastColumn)
            {
                if (histogram[x] > hTop)
                {
                    ++y;
                }
                else if (histogram[x] < hTop)
                {
                    --y;
                }
                hTop = histogram[x];
                ++x;
            }
            targetInfo->edgeTop = y;
        }

        /// <summary>
        /// Process histogram into image data
        /// </summary>
        /// <param name="image"></param>
        private unsafe void GetTargetRowImage(RGBValue* image)
        {
            // Paints each accepted band across the full width, colouring only pixels whose G is 0
            // so that marked pixels stay visible. Bands cycle through red, green, blue and white
            // by index modulo 4.
            for (int i = 0; i < rows; ++i)
            {
                for (int y = rowInfo[i].top; y <= rowInfo[i].bottom; ++y)
                {
                    for (int x = 0; x < _imageWidth; ++x)
                    {
                        if (image[y * _imageWidth + x].G == 0)
                        {
                            image[y * _imageWidth + x].R = (byte)((i & 0x03) == 0 || (i & 0x03) == 3 ? 255 : 0);
                            image[y * _imageWidth + x].G = (byte)((i & 0x03) == 1 || (i & 0x03) == 3 ? 255 : 0);
                            image[y * _imageWidth + x].B = (byte)((i & 0x03) == 2 || (i & 0x03) == 3 ? 255 : 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Splits one band's column histogram into targets appended from index targetFirstInRow. A
        /// run of non-empty columns that starts less than half the band height after the previous
        /// run's right edge is folded into that run. Runs that are too sparse or too narrow are
        /// then removed.
        /// </summary>
        private unsafe void FindTargets(int targetFirstInRow, int row)
        {
            int i, x, val;
            fixed (int* p = &histogram[0])
            {
                // pixel count of histo
                int* ptrHisto = p;

                // For a 20-row band mergeGap is 10. A run starting at column 108 after one ending
                // at 100 is merged; one starting at 110 is not.
                int mergeGap = (rowInfo[row].bottom - rowInfo[row].top + 1) >> 1;

                x = 0;
                // The MAX_TARGETS cap applies to the total across all bands, not per band.
                while ((x < _imageWidth) && (targets < MAX_TARGETS))
                {
                    while ((x < _imageWidth) && (*ptrHisto == 0))
                    {
                        ++x;
                        ++ptrHisto;
                    }
                    if (x == _imageWidth)
                    {
                        break;
                    }

                    // start logs
                    targetInfo[targets].valid = true;
                    // A new entry is opened at index targets, using the band's full height as its
                    // vertical bounds.
                    targetInfo[targets].row = row;
                    targetInfo[targets].left = x;
                    targetInfo[targets].top = rowInfo[row].top;
                    targetInfo[targets].bottom = rowInfo[row].bottom;
                    targetInfo[targets].avgWidth = 0;
                    // keep walking till no pixel data
                    val = 0;
                    while ((x < _imageWidth) && (*ptrHisto != 0))
                    {
                        // val totals the run's marked pixels and is added to avgWidth, which
                        // serves as a pixel count until FineTune.
                        val += *ptrHisto;
                        ++x;
                        ++ptrHisto;
                    }
                    // The run is copied to the debug list before any merge, with its own right
                    // edge.
                    if (targetsTest < MAX_TARGETS_TEST)
                    {
                        fixed (TARGET_INFO* ptrNew = &targetInfoTest[targetsTest])
                        {
                            fixed (TARGET_INFO* ptrOriginal = &targetInfo[targets])
                            {
                                memcpy((byte*)ptrNew, (byte*)ptrOriginal, sizeof(TARGET_INFO));
                            }
                        }
                        targetInfoTest[targetsTest].right = x - 1;
                        ++targetsTest;
                    }
                    // A merge backs targets up to the previous entry of this band. The lines below
                    // then extend that entry's right edge and pixel count while its left edge
                    // stays put.
                    if (targets > targetFirstInRow)
                    {
                        if (targetInfo[targets].left < targetInfo[targets - 1].right + mergeGap)
                        {
                            --targets;
                        }
                    }
                    targetInfo[targets].right = x - 1;
                    targetInfo[targets].avgWidth += val;
                    ++targets;
                }
            }

            // In this second pass, each entry of the band is copied to the post-merge debug list.
            // Entries whose pixel count per band row is at most _pixelPerRow, or whose width is
            // under _minWidth, are removed.
            x = targetFirstInRow;
            while (x < targets)
            {
                if (targetsTestG < MAX_TARGETS_TEST_G)
                {
                    fixed (TARGET_INFO* ptrNew = &targetInfoTestG[targetsTestG])
                    {
                        fixed (TARGET_INFO* ptrOriginal = &targetInfo[x])
                        {
                            memcpy((byte*)ptrNew, (byte*)ptrOriginal, sizeof(TARGET_INFO));
                        }
                    }
                    ++targetsTestG;
                }
                // At 640 width, a 20-row entry with 80 pixels averages 4 and is dropped, as is an
                // entry 19 columns wide.
                if ((targetInfo[x].avgWidth / (targetInfo[x].bottom - targetInfo[x].top + 1) <= _pixelPerRow) || ((targetInfo[x].right - targetInfo[x].left + 1) < _minWidth))
                {
                    // Removal shifts later entries down one place. x is stepped back so the entry
                    // that moved into this slot is checked next.
                    for (i = x + 1; i < targets; ++i)
                    {
                        targetInfo[i - 1] = targetInfo[i];
                    }
                    --x;
                    --targets;
                }
                ++x;
            }
        }

        /// <summary>
        /// Clears the histogram, then sets histogram[x] to the number of marked pixels in column x
        /// across the rows of one band.
        /// </summary>
        private unsafe void CreateRowHisto(int row)
        {
            ClearArray(histogram);

            for (int y = rowInfo[row].top; y <= rowInfo[row].bottom; ++y)
            {
                fixed (byte* p = &monoImage[y * _imageWidth])
                {
                    byte* ptrMono = p;
                    for (int x = 0; x < _imageWidth; ++x, ++ptrMono)
                    {
                        if (*ptrMono != 0)
                        {
                            ++histogram[x];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These painters differ only in which list they draw. NoNoise and Tight draw the same
        /// list, and their output differs because ProcessImage calls them before and after
        /// CalcTargets.
        /// </summary>
        private unsafe void GetTargetImageWithGap(RGBValue* image)
        {
            GetTargetImage(image, targetsTest, targetInfoTest);
        }
        private unsafe void GetTargetImageNoGap(RGBValue* image)
        {
            GetTargetImage(image, targetsTestG, targetInfoTestG);
        }
        private unsafe void GetTargetImageNoNoise(RGBValue* image)
        {
            GetTargetImage(image, targets, targetInfo);
        }
        private unsafe void GetTargetImageTight(RGBValue* image)
        {
            GetTargetImage(image, targets, targetInfo);
        }

        /// <summary>
        /// Fills each box in the given list over unmarked pixels (G of 0), choosing the colour by
        /// target index modulo 4: red, green, blue, white.
        /// </summary>
        private unsafe void GetTargetImage(RGBValue* image, int maxTargets, TARGET_INFO[] targetInfo)
        {
            for (int target = 0; target < maxTargets; ++target)
            {
                for (int y = targetInfo[target].top; y <= targetInfo[target].bottom; ++y)
                {
                    for (int x = targetInfo[target].left; x <= targetInfo[target].right; ++x)
                    {
                        if (image[y * _imageWidth + x].G == 0)
                        {
                            image[y * _imageWidth + x].R = (byte)((target & 0x03) == 0 || (target & 0x03) == 3 ? 255 : 0);
                            image[y * _imageWidth + x].G = (byte)((target & 0x03) == 1 || (target & 0x03) == 3 ? 255 : 0);
                            image[y * _imageWidth + x].B = (byte)((target & 0x03) == 2 || (target & 0x03) == 3 ? 255 : 0);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Writes a text report named from the file with a trailing .bmp removed plus __tag.txt.
        /// Each line gives one target's band, bounds, widths, heights and edge counts.
        /// </summary>
        private unsafe bool WriteFileTargets(string file, string tag, int width, int height)
        {
            string output = "";
            int target;
            fixed (TARGET_INFO* p = &targetInfo[0])
            {
                target = GetTargetInfo(p, MAX_TARGETS);
            }
            string fileTarget = String.Format("{0}__{1}.txt", file, tag);
            if (file.EndsWith(".bmp"))
            {
                fileTarget = String.Format("{0}__{1}.txt", file.Substring(0, file.Length - 4), tag);
                file = file.Substring(0, file.Length - 4);
            }
            for (int t = 0; t < target; ++t)
            {
                output += String.Format("{0}:  " +
                    "r:{1}   " +
                    "T:{2:D3}   B:{3:D3}   " +
                    "L:{4:D3}   R:{5:D3}   " +
                    "W:{6:D3} (avg:{7:D3} max:{8:D3})   " +
                    "H:{9:D3} (avg:{10:D3} max:{11:D3})   " +
                    "E:{12:D3} {13:D3}\r\n",
                    t + 1,
                    targetInfo[t].row,
                    targetInfo[t].top, targetInfo[t].bottom,
                    targetInfo[t].left, targetInfo[t].right,
                    targetInfo[t].right - targetInfo[t].left + 1, targetInfo[t].avgWidth, targetInfo[t].maxWidth,
                    targetInfo[t].bottom - targetInfo[t].top + 1, targetInfo[t].avgHeight, targetInfo[t].maxHeight,
                    targetInfo[t].edgeLeft, targetInfo[t].edgeTop);
            }
            // With exactly two targets in one band, each centre is its left edge plus half its
            // maxWidth. For lefts 100 and 300 with maxWidth 40, the centres are 120 and 320, the
            // midpoint is 220, and at width 640 the offset is -100.
            if (target == 2)
            {
                int pixelsBetween = 0;
                int closestTargetCenter = width / 2;
                int l = 0;
                int r = 0;
                // calculate closestTargetCenter
                if (targetInfo[0].row != targetInfo[1].row)
                {
                    output += "not in same row\r\n";
                    target = 0;
                }
                else if (targetInfo[0].left < targetInfo[1].left)
                {
                    pixelsBetween = targetInfo[1].left - targetInfo[0].right;
                    l = targetInfo[0].left + targetInfo[0].maxWidth / 2;
                    r = targetInfo[1].left + targetInfo[1].maxWidth / 2;
                    closestTargetCenter = (r - l) / 2 + l;
                }
                else
                {
                    // When the first listed target is the right-hand one, only the gap is computed
                    // and the centre stays at width / 2, giving an offset of 0.
                    pixelsBetween = targetInfo[0].left - targetInfo[1].right;
                }
                output += "have target\r\n";
                output += String.Format("distanceBetween {0}\r\n", pixelsBetween);
                output += String.Format("l: {0} r:{1} c:{2}\r\n", l, r, closestTargetCenter);
                output += String.Format("offcenter {0}\r\n", closestTargetCenter - width / 2);
            }
            if (target != 2)
            {
                output += "invalidtarget";
            }
            // Write errors are swallowed and the method returns true regardless.
            try
            {
                File.WriteAllText(fileTarget, output);
            }
            catch
            {
                // do nothing
            }
            return true;
        }

        /// <summary>
        /// Saves a width × height block as {file}__{tag}.bmp, reading R, G and B from consecutive
        /// entries and dropping alpha. An empty name skips the write, and any exception is ignored.
        /// </summary>
        private unsafe void WriteFile(string file, string tag, RGBValue* rgbValue, int width, int height)
        {
            if (String.IsNullOrEmpty(file))
            {
                return;
            }

            try
            {
                using (Bitmap bmpOut = new Bitmap(width, height))
                {
                    for (int y = 0; y < height; ++y)
                    {
                        for (int x = 0; x < width; ++x)
                        {
                            bmpOut.SetPixel(x, y, Color.FromArgb(rgbValue->R, rgbValue->G, rgbValue->B));
                            ++rgbValue;
                        }
                    }
                    bmpOut.Save(String.Format("{0}__{1}.bmp", file, tag), ImageFormat.Bmp);
                }
            }
            catch
            {
                // do nothing
            }

        }

        /// <summary>
        /// Like WriteFile, but reads from the mono mask, so each pixel comes out black or white.
        /// </summary>
        private unsafe void WriteFileMono(string file, string tag, byte[] monoValue, int width, int height)
        {
            if (String.IsNullOrEmpty(file))
            {
                return;
            }

            try
            {
                using (Bitmap bmpOut = new Bitmap(width, height))
                {
                    fixed (byte* pMonoStart = &monoValue[0])
                    {
                        byte* ptrMono = pMonoStart;
                        for (int y = 0; y < height; ++y)
                        {
                            for (int x = 0; x < width; ++x)
                            {
                                bmpOut.SetPixel(x, y, Color.FromArgb(*ptrMono, *ptrMono, *ptrMono));
                                ++ptrMono;
                            }
                        }
                        bmpOut.Save(String.Format("{0}__{1}.bmp", file, tag), ImageFormat.Bmp);
                    }
                }
            }
            catch
            {
                // do nothing
            }
        }

        /// <summary>
        /// Testing Interface to allow values to be written out to file
        /// </summary>
        /// <param name="rgbValue"></param>
        /// <param name="imageWidth"></param>
        /// <param name="imageHeight"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public unsafe bool ProcessImage(RGBValue[] rgbValue, int imageWidth, int imageHeight, string file = null)
        {
            // Because the caller's array is pinned, conversion's zeroing and the later painting
            // change the caller's data. After a run with a file name, the array holds the final
            // painted image.
            fixed (RGBValue* p = &rgbValue[0])
            {
                if (!ConvertRgbToMono(p, imageWidth, imageHeight))
                {
                    return false;
                }
                if (file != null)
                {
                    // The snapshot is taken after conversion, so both it and the 01rgb bitmap show
                    // the masked image rather than the untouched input.
                    _rgbValueOrig = new RGBValue[rgbValue.Length];
                    fixed (RGBValue* prgb = &_rgbValueOrig[0])
                    {
                        for (int i = 0; i < rgbValue.Length; ++i)
                        {
                            prgb[i] = p[i];
                        }
                    }
                    WriteFile(file, "01rgb", p, imageWidth, imageHeight);
                    WriteFileMono(file, "02mono", monoImage, imageWidth, imageHeight);
                }
                CalcTargetRows();
                if (file != null)
                {
                    // Restoring from the snapshot before each painting keeps every debug bitmap to
                    // a single stage's overlay.
                    fixed (RGBValue* prgb = &_rgbValueOrig[0])
                    {
                        for (int i = 0; i < rgbValue.Length; ++i)
                        {
                            p[i] = prgb[i];
                        }
                    }
                    GetTargetRowImage(p);
                    WriteFile(file, "03row", p, imageWidth, imageHeight);
                }

                CalcTargetColumns();
                if (file != null)
                {
                    fixed (RGBValue* prgb = &_rgbValueOrig[0])
                    {
                        for (int i = 0; i < rgbValue.Length; ++i)
                        {
                            p[i] = prgb[i];
                        }
                    }
                    GetTargetImageWithGap(p);
                    WriteFile(file, "04gap", p, imageWidth, imageHeight);
                    fixed (RGBValue* prgb = &_rgbValueOrig[0])
                    {
                        for (int i = 0; i < rgbValue.Length; ++i)
                        {
                            p[i] = prgb[i];
                        }
                    }
                    GetTargetImageNoGap(p);
                    WriteFile(file, "05nog", p, imageWidth, imageHeight);
                    fixed (RGBValue* prgb = &_rgbValueOrig[0])
                    {
                        for (int i = 0; i < rgbValue.Length; ++i)
                        {
                            p[i] = prgb[i];
                        }
                    }
                    GetTargetImageNoNoise(p);
                    WriteFile(file, "06non", p, imageWidth, imageHeight);
                }
                CalcTargets();
                if (file != null)
                {
                    fixed (RGBValue* prgb = &_rgbValueOrig[0])
                    {
                        for (int i = 0; i < rgbValue.Length; ++i)
                        {
                            p[i] = prgb[i];
                        }
                    }
                    GetTargetImageTight(p);
                    WriteFile(file, "final", p, imageWidth, imageHeight);
                    WriteFileTargets(file, "99inf", imageWidth, imageHeight);
                }

                // Unlike the pointer overload, this returns only whether any target was found.
                return (targets > 0);
            }
        }
    }
}
