/*
 * Draws a map legend bitmap for a list of layer styles. Draw_Legend splits the layers into point,
 * line and polygon groups and sorts each group by name length. Caculate_Height_Width then sizes
 * the image and creates the bitmap and its Graphics, so it must run before any drawing. Next come
 * the frame, each layer's slice (symbol plus name), and a scale caption in a band at the bottom.
 * The pen, name rectangle and Graphics are shared fields reused by every drawing helper, and the
 * Graphics is disposed before the bitmap is returned to the caller.
 */
using System;
using System.Drawing;
using System.Collections.Generic;

namespace QUADATIA.GIS.Component
{
    public class Legend
    {
        #region 图例参数
        private int m_Margin = 10; //边距 = 10;
        /// <summary>
        /// Extra vertical space added to the height between the last row of slices and the bottom
        /// band that holds the scale caption.
        /// </summary>
        private int m_L_R = 8;
        private int m_Horizontal_Gap = 6;// 水平间隙 = 6;
        private int m_Vertical_Gap = 6; //垂直间隙 = 6;
        #endregion
        //------------------------------------------分割线---------------------------------------------

        #region 参数设置
        private const int max_width_p_ch_cn = 16;
        /// <summary>
        /// Pixels between the right end of a slice's symbol area and the start of its name text.
        /// </summary>
        private int m_Shape_Name_Gap = 4;
        //每个图例的宽度 = 80;
        private int m_Slice_Width = 80;
        //每个图例的高度 = 20;
        private int m_Slice_Height = 20;
        private int m_font_size = 10;
        private int m_shape_length = 30;
        private int m_columns = 1;
        #endregion
        //------------------------------------------分割线---------------------------------------------

        #region 全局变量
        private List<ShowStyle> m_layouts;
        /// <summary>
        /// Set only by Caculate_Height_Width; Width and Height read 0 until Draw_Legend has run.
        /// </summary>
        private int m_Width;
        /// <summary>
        /// Number shown after "1:" in the scale caption. Its digit count also widens the caption
        /// rectangle computed in Draw_Legend.
        /// </summary>
        public int Ratio
        {
            get { return m_Ratio; }
            set { m_Ratio = value; }
        }
        private int m_Height;
        private int m_Ratio = 1000;
        private int m_half_slice_height;
        /// <summary>
        /// Longest layer name counted for layout, in characters. Only names of at most 5 characters
        /// are counted, so it stays in 0..5, and it is never reset between calls.
        /// </summary>
        private int m_max_name_length;
        private int m_half_shape_length;
        private int m_name_top_offset;
        /// <summary>
        /// Slices per column. Multi-column drawing moves to the next column after this many
        /// entries.
        /// </summary>
        private int m_rows;

        private Bitmap m_legend;
        private Graphics m_Legend_Printer;

        private Font m_ft;
        private RectangleF rectf;
        private Brush m_bh = new SolidBrush(Color.Black);
        private Pen m_p = new Pen(Color.Black);
        private Color m_Frame_Color = Color.Red;
        //比例尺矩形的宽度
        private int ratio_rect_w = 80;
        /// <summary>
        /// Layout properties are read only when Draw_Legend runs, so they must be set before
        /// calling it.
        /// </summary>
        public int Margin
        {
            get { return m_Margin; }
            set { m_Margin = value; }
        }
        public int L_R
        {
            get { return m_L_R; }
            set { m_L_R = value; }
        }
        public int Horizontal_Gap
        {
            get { return m_Horizontal_Gap; }
            set { m_Horizontal_Gap = value; }
        }
        public int Vertical_Gap
        {
            get { return m_Vertical_Gap; }
            set { m_Vertical_Gap = value; }
        }
        public int Width
        {
            get { return m_Width; }
        }
        public int Height
        {
            get { return m_Height; }
        }
        public Color Frame_Color
        {
            get { return m_Frame_Color; }
            set { m_Frame_Color = value; }
        }
        private int m_Alpha = 100;
        /// <summary>
        /// Alpha of the white background fill, passed to Color.FromArgb, so it must lie in 0..255
        /// or that call throws.
        /// </summary>
        public int Alpha
        {
            get { return m_Alpha; }
            set { m_Alpha = value; }
        }
        #endregion
        //------------------------------------------分割线---------------------------------------------

        public Legend(List<ShowStyle> layouts, int ratio)
        {
            m_Ratio = ratio;
            m_layouts = layouts;
            m_half_slice_height = m_Slice_Height / 2;
            // With a slice height of 20: half height 10, name offset Convert.ToInt32(3.6) = 4, and
            // font size (int)12.0 = 12 pixels.
            m_name_top_offset = Convert.ToInt32(m_Slice_Height * 0.18);
            m_font_size = (int)(m_Slice_Height * 0.6);
            m_ft = new Font("宋体", m_font_size, GraphicsUnit.Pixel);
            // Column choice by layer count: 0-3 layers give 1 column, 4-12 give 2, and more than
            // 12 give 3. Caculate_Height_Width may recompute this value.
            if (m_layouts.Count >= 4 && m_layouts.Count <= 12)
            {
                m_columns = 2;
            }
            if (m_layouts.Count > 12)
            {
                m_columns = 3;
            }
        }
        /// <summary>
        /// Bubble sort, ascending by LayerName length, done in place. Swapping only on a strictly
        /// greater length keeps equal-length names in their input order.
        /// </summary>
        private void sort(List<ShowStyle> ls)
        {
            for (int i = ls.Count; i > 0; i--)
            {
                for (int j = 0; j < i - 1; j++)
                {
                    if (ls[j].LayerName.Length > ls[j + 1].LayerName.Length)
                    {
                        ShowStyle temp = ls[j + 1];
                        ls[j + 1] = ls[j];
                        ls[j] = temp;
                    }
                }
            }
        }
        public Image Draw_Legend()
        {
            List<ShowStyle> point_layouts = new List<ShowStyle>();
            List<ShowStyle> line_layouts = new List<ShowStyle>();
            List<ShowStyle> polygon_layouts = new List<ShowStyle>();

            m_layouts.ForEach(m =>
            {
                // A layer whose ShapeType matches none of the three groups is not drawn, but it is
                // still counted by the height and column calculations, which use m_layouts.Count.
                if (m.ShapeType == QUADATIAVectorIO.ShapeType.Point)
                {
                    point_layouts.Add(m);
                }
                if (m.ShapeType == QUADATIAVectorIO.ShapeType.PolyLine)
                {
                    line_layouts.Add(m);
                }
                if (m.ShapeType == QUADATIAVectorIO.ShapeType.Polygon)
                {
                    polygon_layouts.Add(m);
                }
                if (m.LayerName.Length <= 5 && m.LayerName.Length > m_max_name_length)
                {
                    m_max_name_length = m.LayerName.Length;
                }
            });
            //对list进行排序，按名称的长度进行排序
            sort(point_layouts);
            sort(line_layouts);
            sort(polygon_layouts);
            // Caption width estimated from the font size and the digit count of Ratio. With font
            // 12 and Ratio 1000: 3*12*0.5*2.3 = 41.4, plus 7*12*0.5*1.2 = 50.4, giving (int)91.8 =
            // 91.
            ratio_rect_w = (int)(3 * m_font_size * 0.5 * 2.3 + (3 + Ratio.ToString().Length) * m_font_size * 0.5 * 1.2);
            Caculate_Height_Width();
            #region 设置边框参数
            m_p.Color = m_Frame_Color;
            m_p.Width = 1;
            m_p.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            Rectangle legend_rect = new Rectangle(0, 0, m_Width, m_Height);
            // The frame is drawn at the full width and height. The bitmap is one pixel larger in
            // each direction so the right and bottom edges of the 1-pixel line fit.
            m_Legend_Printer.DrawRectangle(m_p, legend_rect);
            Brush b = new SolidBrush(Color.FromArgb(m_Alpha, Color.White));
            legend_rect.X = 1;
            legend_rect.Y = 1;
            legend_rect.Width = legend_rect.Width - 2;
            // The fill is inset by one pixel on every side so it does not cover the frame line.
            legend_rect.Height = legend_rect.Height - 2;
            m_Legend_Printer.FillRectangle(b, legend_rect);
            b.Dispose();
            #endregion
            //------------------------------------------分割线---------------------------------------------

            #region 设置图标参数
            int max_name_width_p = m_max_name_length * max_width_p_ch_cn;
            // Undoes the name width added in Caculate_Height_Width. This gives back 30, or 30 plus
            // any width added to fit the scale caption.
            m_shape_length = m_Slice_Width - max_name_width_p - m_Shape_Name_Gap;
            int min_shape_length = Convert.ToInt32(1.5 * m_Slice_Height);
            if (m_shape_length < min_shape_length)
            {
                m_shape_length = min_shape_length;
            }
            rectf = new RectangleF();
            // The name rectangle takes whatever width the slice has left after the symbol area and
            // the gap. Its height is 12 + 12/6 = 14 with integer division.
            rectf.Width = m_Slice_Width - m_shape_length - m_Shape_Name_Gap;
            rectf.Height = m_font_size + m_font_size / 6;
            m_half_shape_length = m_shape_length / 2;
            #endregion
            //------------------------------------------分割线---------------------------------------------

            #region 开始绘制矢量数据的图例部分
            int slice_left = m_Margin;
            int slice_top = m_Margin;
            if (m_columns == 1)
            {
                //开始制点符号图例
                point_layouts.ForEach(m =>
                {
                    Point_Legend_Drawing(m, slice_left, slice_top);
                    slice_top = slice_top + m_Slice_Height + m_Vertical_Gap;
                });
                line_layouts.ForEach(m =>
                {
                    Line_Legend_Drawing(m, slice_left, slice_top);
                    slice_top = slice_top + m_Slice_Height + m_Vertical_Gap;
                });
                polygon_layouts.ForEach(m =>
                {
                    Polygon_Legend_Drawing(m, slice_left, slice_top);
                    slice_top = slice_top + m_Slice_Height + m_Vertical_Gap;
                });
            }
            else if (m_columns > 1)
            {
                // One counter is shared by all three groups, so the columns fill top to bottom and
                // the next group continues in the current column instead of starting a new one.
                int row_index = 0;
                point_layouts.ForEach(m =>
                {
                    Point_Legend_Drawing(m, slice_left, slice_top);
                    slice_top = slice_top + m_Slice_Height + m_Vertical_Gap;
                    row_index++;
                    // After m_rows entries the position moves one slice width plus the horizontal
                    // gap to the right, and back up to the top margin.
                    if (row_index >= m_rows)
                    {
                        row_index = 0;
                        slice_left += m_Slice_Width + m_Horizontal_Gap;
                        slice_top = m_Margin;
                    }
                });

                line_layouts.ForEach(m =>
                {
                    Line_Legend_Drawing(m, slice_left, slice_top);
                    slice_top = slice_top + m_Slice_Height + m_Vertical_Gap;
                    row_index++;
                    if (row_index >= m_rows)
                    {
                        row_index = 0;
                        slice_left += m_Slice_Width + m_Horizontal_Gap;
                        slice_top = m_Margin;
                    }
                });

                polygon_layouts.ForEach(m =>
                {
                    Polygon_Legend_Drawing(m, slice_left, slice_top);
                    slice_top = slice_top + m_Slice_Height + m_Vertical_Gap;
                    row_index++;
                    if (row_index >= m_rows)
                    {
                        row_index = 0;
                        slice_left += m_Slice_Width + m_Horizontal_Gap;
                        slice_top = m_Margin;
                    }
                });
            }
            #endregion
            //------------------------------------------分割线---------------------------------------------

            Ratio_Legend_Drawing();
            // The Graphics is released here. The returned bitmap belongs to the caller.
            m_Legend_Printer.Dispose();
            return m_legend;
        }
        //计算图片的高度和宽度   
        private void Caculate_Height_Width()
        {
            // Uses the current m_shape_length (30 before the first draw). With a 4-character
            // longest name: 30 + 4 + 4*16 = 98.
            m_Slice_Width = m_shape_length + m_Shape_Name_Gap + m_max_name_length * max_width_p_ch_cn;
            if (m_columns == 1)
            {
                m_Width = m_Margin + m_Slice_Width + m_Margin;
                //防止比例尺的宽度大于图例的宽度，如果大于就增大图例的宽度
                int wid_insert = ratio_rect_w - m_Width;
                // Example: a 2-character longest name gives a slice of 66 and a width of 86. The
                // caption needs 91, so the slice grows by 5 + 3 to 74 and the width becomes 94.
                if (wid_insert > 0)
                {
                    m_Slice_Width += wid_insert + 3;
                    m_Width = m_Margin + m_Slice_Width + m_Margin;
                }
                m_rows = m_layouts.Count;
                // Rows plus gaps, then the extra gap and one more slice height for the scale band.
                // For 3 layers: 10 + 60 + 12 + 8 + 20 + 10 = 120.
                m_Height = m_Margin + m_layouts.Count * m_Slice_Height + (m_layouts.Count - 1) * m_Vertical_Gap + m_L_R + m_Slice_Height + m_Margin;
            }
            else if (m_columns > 1 && m_columns < m_layouts.Count)
            {
                m_Width = m_Margin + m_Slice_Width * m_columns + (
                    m_columns - 1) * m_Horizontal_Gap + m_Margin;
                // The row count is the layer count divided by the column count, rounded up. For 7
                // layers in 2 columns: remainder 1 and quotient 3, so 4 rows.
                int ri = m_layouts.Count % m_columns;
                int rm = m_layouts.Count / m_columns;
                if (ri == 0)
                {
                    m_rows = rm;
                    m_Height = m_Margin + rm * m_Slice_Height + (rm - 1) * m_Vertical_Gap
                        + m_L_R + m_Slice_Height + m_Margin;
                }
                else
                {
                    m_rows = rm + 1;
                    // For 7 layers: 10 + 4*20 + 3*6 + 8 + 20 + 10 = 146.
                    m_Height = m_Margin + (rm + 1) * m_Slice_Height
                        + rm * m_Vertical_Gap
                        + m_L_R + m_Slice_Height + m_Margin;
                    //--------------重新调整列数--------------
                    int ri1 = m_layouts.Count % m_rows;//余数
                    int rm1 = m_layouts.Count / m_rows;//商数
                    if (ri1 != 0)
                    {
                        m_columns = rm1 + 1;
                    }
                    else
                    {
                        m_columns = rm1;
                    }
                    m_Width = m_Margin + m_Slice_Width * m_columns + (m_columns - 1) * m_Horizontal_Gap + m_Margin;
                }
            }

            m_legend = new Bitmap(m_Width + 1, m_Height + 1);
            m_Legend_Printer = Graphics.FromImage(m_legend);
        }
        // 画矢量点列表框的图标
        private void ShowPointSymbol(Graphics g, XSign sign, Rectangle showRect)
        {
            #region 开始绘制矢量数据的图例
            // Oversized symbols are drawn at half the slice height (10). The layer's XSign keeps
            // its size.
            byte symbolSize = sign.SymbolSize;
            if (symbolSize > m_Slice_Height)
            {
                symbolSize = Convert.ToByte(m_Slice_Height * 0.5);
            }
            // SymbolFile is used as the font family name, and the size is in the Font default unit
            // of points, not pixels.
            Font font = new Font(sign.SymbolFile, symbolSize, FontStyle.Regular);
            SolidBrush solidBrush = new SolidBrush(sign.SymbolColor);
            StringFormat drawFormat = new StringFormat(StringFormatFlags.NoClip);
            #region  设置坐标格式
            drawFormat.Alignment = StringAlignment.Center;
            drawFormat.LineAlignment = StringAlignment.Center;

            // The symbol box starts at the middle of the symbol area and 4 pixels above the
            // slice's vertical centre. Centre alignment and NoClip let the glyph extend outside
            // this box.
            RectangleF symbolRect =
                new RectangleF(showRect.X + m_half_shape_length,
                 showRect.Y + m_half_slice_height - 4, symbolSize, symbolSize);
            #endregion
            // SymbolIndex is drawn as a single character code in the symbol font.
            g.DrawString(Convert.ToString((char)sign.SymbolIndex), font, solidBrush, symbolRect, drawFormat);
            #endregion
            font.Dispose();
            solidBrush.Dispose();
            drawFormat.Dispose();
        }
        // 画矢量点图标
        private void Point_Legend_Drawing(ShowStyle point_ShowStyle, int slice_left, int slice_top)
        {
            Rectangle legend_slice = new Rectangle();
            legend_slice.X = slice_left;
            legend_slice.Y = slice_top;
            legend_slice.Width = m_Slice_Width;
            legend_slice.Height = m_Slice_Height;
            ShowPointSymbol(m_Legend_Printer, point_ShowStyle.Sign, legend_slice);
            //显示点图层名称
            rectf.X = slice_left + m_Shape_Name_Gap + m_shape_length;
            rectf.Y = slice_top + m_name_top_offset;
            m_Legend_Printer.DrawString(point_ShowStyle.LayerName, m_ft, m_bh, rectf);
        }
        // 画线的图例
        private void Line_Legend_Drawing(ShowStyle line_ShowStyle, int slice_left, int slice_top)
        {
            // This changes the shared pen. Any later use of m_p must set its colour, width and
            // style first, as the frame, line and polygon code each do.
            m_p.Color = line_ShowStyle.Sign.LineColor;
            m_p.Width = line_ShowStyle.Sign.LineWidth;
            m_p.DashStyle = line_ShowStyle.Sign.LineStyle;
            // A horizontal line across the symbol area at the vertical centre of the slice.
            Point point1 = new Point(slice_left, slice_top + m_half_slice_height);
            Point point2 = new Point(slice_left + m_shape_length, slice_top + m_half_slice_height);
            m_Legend_Printer.DrawLine(m_p, point1, point2);
            //设置名称
            rectf.X = slice_left + m_Shape_Name_Gap + m_shape_length;
            rectf.Y = slice_top + m_name_top_offset;
            m_Legend_Printer.DrawString(line_ShowStyle.LayerName, m_ft, m_bh, rectf);
        }
        //画面的图例
        private void Polygon_Legend_Drawing(ShowStyle polygon_ShowStyle, int slice_left, int slice_top)
        {
            Rectangle rect = new Rectangle();
            rect.X = slice_left;
            rect.Y = slice_top;
            rect.Width = m_shape_length;
            rect.Height = m_Slice_Height;
            //设置矩形边界线的参数
            m_p.Color = polygon_ShowStyle.Sign.AraeOutLineColor;
            m_p.DashStyle = polygon_ShowStyle.Sign.AreaOutLineStyle;
            m_p.Width = polygon_ShowStyle.Sign.AreaOutLineWidth;
            m_Legend_Printer.DrawRectangle(m_p, rect);
            //设置矩形的填充颜色
            Brush b = new SolidBrush(polygon_ShowStyle.Sign.AreaFillColor);
            // The fill is inset by the truncated pen width. With a width of 1 on a 30x20 outline,
            // the fill is 29x19 starting one pixel in, which covers exactly the inside of the
            // outline.
            rect.X = rect.X + (int)m_p.Width;
            rect.Y = rect.Y + (int)m_p.Width;
            rect.Width = rect.Width - ((int)(2 * m_p.Width) - 1);
            rect.Height = rect.Height - ((int)(2 * m_p.Width) - 1);
            m_Legend_Printer.FillRectangle(b, rect);
            b.Dispose();
            //显示名称
            rectf.X = slice_left + m_Shape_Name_Gap + m_shape_length;
            rectf.Y = slice_top + m_name_top_offset;
            m_Legend_Printer.DrawString(polygon_ShowStyle.LayerName, m_ft, m_bh, rectf);
        }
        //绘制比例尺
        private void Ratio_Legend_Drawing()
        {
            // 12 + 12/6.0 = 14 pixels for font 12, the same height as the name rectangle.
            int font_height = (int)(m_font_size + m_font_size / 6d);
            RectangleF rect = new RectangleF();
            rect.Width = ratio_rect_w;
            rect.Height = font_height;
            rect.X = (m_Width - rect.Width) / 2 + 3;
            // This lands inside the final slice-height band that the height formula reserves below
            // the layer rows: 7 pixels below the top of that band.
            rect.Y = m_Height - m_Margin - m_Slice_Height + 7;
            m_ft.Dispose();
            // The font is replaced by a new one with the same family and size, and the shared
            // field then holds it.
            m_ft = new Font("宋体", m_font_size, GraphicsUnit.Pixel);
            m_Legend_Printer.DrawString("比例尺 1:" + m_Ratio.ToString(), m_ft, m_bh, rect);
        }
    }
}
