/*
 * Holds state shared across pages for the life of the process: the chosen photo stream, the list
 * of marked circles and whether the age warning was accepted. Nothing here is written to storage.
 */
using System.Collections.Generic;
using System.IO;

namespace ImageShaker
{
    public static class Settings
    {
        #region 公开字段
        /// <summary>
        /// 用户选择的图片的流
        /// </summary>
        private static Stream _selectedImageStream = null;

        public static Stream SelectedImageStream
        {
            get { return _selectedImageStream; }
            set { _selectedImageStream = value; }
        }

        /// <summary>
        /// 用户标记的需要抖动的区域
        /// </summary>
        private static List<Circle> _markedCircles = null;

        public static List<Circle> MarkedCircles
        {
            get { return _markedCircles; }
        }

        /// <summary>
        /// 程序是否已经警告过用户
        /// </summary>
        private static bool _isWarned = false;

        public static bool IsWarned
        {
            get { return _isWarned; }
            set { _isWarned = value; }
        }
        #endregion

        static Settings()
        {
            _selectedImageStream = null;
            _markedCircles = null;
            _isWarned = false;

            // The list is created here and has no setter, so MarkedCircles is never null and all
            // pages edit the same list.
            _markedCircles = new List<Circle>();
        }
    }
}
