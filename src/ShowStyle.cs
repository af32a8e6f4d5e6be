using System;
using System.Collections.Generic;
using QUADATIAVectorIO;
namespace QUADATIA.GIS.Component
{
    /// <summary>
    /// 矢量数据显示设置
    /// </summary>
    public class ShowStyle
    {
        /// <summary>
        /// 当前图层名
        /// </summary>
        public string LayerName = "";
        /// <summary>
        /// 当前图层索引
        /// </summary>
        public byte LayerIndex;
        /// <summary>
        ///显示的字段名
        /// </summary>
        public List<string> FieldNames;
        /// <summary>
        /// 数据类型
        /// </summary>
        public MyDateStyle DateStyle = MyDateStyle.VectorDate;
        /// <summary>
        /// 矢量图层是否可显示
        /// </summary>
        public bool Visiable = true;
        /// <summary>
        /// 图层几何类型
        /// </summary>
        public QUADATIAVectorIO.ShapeType ShapeType;
        /// <summary>
        /// 符号
        /// </summary>
        public XSign Sign;
        /// <summary>
        /// 被设定为可修改删除的图层
        /// </summary>
        public Byte MarkFieldIndex = 255;
        /// <summary>
        /// 被设置为可以选择的图层
        /// </summary>
        public bool Selectable = true;
        /// <summary>
        /// 正在编辑的图层
        /// </summary>
        public bool Editable;
        /// <summary>
        /// 数据格式
        /// </summary>
        public CoordFileType FileType;
        /// <summary>
        /// Vector layers get an empty symbol and field list. Raster layers leave Sign and
        /// FieldNames null and cannot be selected, so code that reads Sign must check DateStyle
        /// first.
        /// </summary>
        public ShowStyle(MyDateStyle dateStyle)
        {
            if (dateStyle == MyDateStyle.VectorDate)
            {
                Sign = new XSign();
                FieldNames = new List<string>();
            }
            else
            {
                Selectable = false;
            }
            DateStyle = dateStyle;
        }
        /// <summary>
        /// 拷贝构造函数
        /// </summary>
        /// <param name="newStyle"></param>
        public ShowStyle(ShowStyle newStyle)
        {
            LayerName = newStyle.LayerName;
            LayerIndex = newStyle.LayerIndex;
            // FieldNames and Sign are shared with the source, not copied. Changing the symbol or
            // field list on either object changes both.
            FieldNames = newStyle.FieldNames;
            DateStyle = newStyle.DateStyle;
            Visiable = newStyle.Visiable;
            ShapeType = newStyle.ShapeType;
            Sign = newStyle.Sign;
            MarkFieldIndex = newStyle.MarkFieldIndex;
            Selectable = newStyle.Selectable;
            Editable = newStyle.Editable;
            FileType = newStyle.FileType;
        }
    }
    /// <summary>
    /// 数据类型
    /// </summary>
    public enum MyDateStyle : byte
    {
        /// <summary>
        /// 矢量数据
        /// </summary>
        VectorDate = 1,
        /// <summary>
        /// 栅格数据
        /// </summary>
        GridImageDate = 2,
    }
}
