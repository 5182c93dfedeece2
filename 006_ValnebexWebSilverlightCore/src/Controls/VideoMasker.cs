/*
 * Draws opaque gray rectangles over the blocks of a picture that a bitmap marks as masked. The
 * area is split into BlocksPerRow columns and BlocksPerColumn rows of equal cells, and each set
 * bit in BlockMapBytes fills one cell. SetBlocks rebuilds everything from scratch; it runs from
 * the constructor, on any change to the four dependency properties, and on SizeChanged.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Xml.Serialization;

namespace Valnebex.Web.Silverlight.Core.Controls
{
    public class VideoMasker : Grid
    {
        private static readonly Type s_ThisType = typeof(VideoMasker);
        /// <summary>
        /// A single brush shared by every rectangle of every instance.
        /// </summary>
        private static readonly Brush s_Brush =  new SolidColorBrush(Color.FromArgb(0xFF, 0x78, 0x78, 0x78));

        public static readonly DependencyProperty UseMaskingProperty = DependencyProperty.Register("UseMasking", typeof(int), s_ThisType, new PropertyMetadata(1, OnMaskingBlocksChanged));
        public static readonly DependencyProperty BlockMapBytesProperty = DependencyProperty.Register("BlockMapBytes", typeof(byte[]), s_ThisType, new PropertyMetadata(null, OnMaskingBlocksChanged));
        public static readonly DependencyProperty BlocksPerRowProperty = DependencyProperty.Register("BlocksPerRow", typeof(int), s_ThisType, new PropertyMetadata(0, OnMaskingBlocksChanged));
        public static readonly DependencyProperty BlocksPerColumnProperty = DependencyProperty.Register("BlocksPerColumn", typeof(int), s_ThisType, new PropertyMetadata(0, OnMaskingBlocksChanged));

        public VideoMasker()
            : base()
        {
            SizeChanged += new SizeChangedEventHandler(OnMaskerSizeChanged);
            SetBlocks();
        }

        public int UseMasking
        {
            get { return (int)GetValue(UseMaskingProperty); }
            set { SetValue(UseMaskingProperty, value); }
        }

        public byte[] BlockMapBytes
        {
            get { return (byte[])GetValue(BlockMapBytesProperty); }
            set { SetValue(BlockMapBytesProperty, value); }
        }

        public int BlocksPerColumn
        {
            get { return (int)GetValue(BlocksPerColumnProperty); }
            set { SetValue(BlocksPerColumnProperty, value); }
        }

        public int BlocksPerRow
        {
            get { return (int)GetValue(BlocksPerRowProperty); }
            set { SetValue(BlocksPerRowProperty, value); }
        }

        private static void OnMaskingBlocksChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((VideoMasker)sender).SetBlocks();
        }

        private static void OnVideoSizeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            ((VideoMasker)sender).SetBlocks();
        }

        private void OnMaskerSizeChanged(object sender, EventArgs e)
        {
            SetBlocks();
        }

        private void SetBlocks()
        {
            // Clearing first means each early return below leaves the masker empty: masking off
            // (UseMasking 0), a null or empty map, or a zero dimension.
            Children.Clear();
            ColumnDefinitions.Clear();
            RowDefinitions.Clear();

            if (UseMasking == 0)
            {
                return;
            }

            if (BlockMapBytes == null || BlockMapBytes.Length == 0)
            {
                return;
            }

            if (BlocksPerRow == 0 || BlocksPerColumn == 0)
            {
                return;
            }

           
            // Default column and row definitions are star-sized at 1*, so the cells split the area
            // evenly.
            for (int c = 0; c < BlocksPerRow; c++) ColumnDefinitions.Add(new ColumnDefinition());
            for (int r = 0; r < BlocksPerColumn; r++) RowDefinitions.Add(new RowDefinition());
            
            for (int r = 0; r < BlocksPerColumn; ++r)
            {
                for (int c = 0; c < BlocksPerRow; ++c)
                {
                    if (IsBlockSetInBlockmap(c, r))
                    {
                            Rectangle rectangle = new Rectangle();
                            rectangle.Fill = s_Brush;
                            rectangle.Stroke = s_Brush;
                            rectangle.StrokeThickness = 1;

                            Grid.SetColumn(rectangle, c);
                            Grid.SetRow(rectangle, r);
                            Children.Add(rectangle);
                    }
                 }
            }
        }

      
        private bool IsBlockSetInBlockmap(int col, int row)
        {
            // Bits run row by row, most significant bit first. Example: BlocksPerRow 16, col 3,
            // row 1 gives block 19, byte 2, bit 3, and mask 0x80 >> 3 = 0x10.
            int blockIndex = row * BlocksPerRow + col;
            int byteIndex = blockIndex / 8;
            int bitIndex = blockIndex % 8;

            uint bitVal = 0x80;
            bitVal >>= bitIndex;

            // The map needs at least BlocksPerRow × BlocksPerColumn / 8 bytes, rounded up; a
            // shorter array throws IndexOutOfRangeException here.
            return ((BlockMapBytes[byteIndex] & bitVal) != 0);
        }


    }
}
