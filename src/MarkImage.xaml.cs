/*
 * Lets the user place and resize circular marks over the chosen photo. The photo is painted as
 * LayoutRoot's background, and each Circle in Settings.MarkedCircles becomes a RadioButton sized
 * to its diameter and placed by its margin, with the Circle in its Tag. The checked button is the
 * one gestures act on: drags move it and pinches resize it, and each change is written straight
 * back to the tagged Circle so ShakeImage sees it. Adding or deleting changes the shared list and
 * rebuilds all buttons.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using System.Windows.Media.Imaging;

namespace ImageShaker
{
    public partial class MarkImage : PhoneApplicationPage
    {
        public MarkImage()
        {
            InitializeComponent();

            // Loaded stays subscribed, so the image and marks are rebuilt every time the page is
            // loaded again.
            this.Loaded += new RoutedEventHandler(MarkImage_Loaded);
        }

        /// <summary>
        /// 页面载入事件
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件</param>
        private void MarkImage_Loaded(object sender, RoutedEventArgs e)
        {
            LoadImage();
            LoadMarkedCirckes();
        }

        /// <summary>
        /// 加载图片
        /// </summary>
        private void LoadImage()
        {
            BitmapImage image = new BitmapImage();
            image.SetSource(Settings.SelectedImageStream);
            ImageBrush background = new ImageBrush();
            background.ImageSource = image;
            LayoutRoot.Background = background;
        }

        /// <summary>
        /// 载入标记
        /// </summary>
        private void LoadMarkedCirckes()
        {
            // Clearing drops every child of LayoutRoot, leaving only the mark buttons added below,
            // which GetSelectedMark relies on when it reads IsChecked from each child.
            LayoutRoot.Children.Clear();

            foreach (Circle c in Settings.MarkedCircles)
            {
                // A circle at center (100,150) with radius 48 becomes a 96 by 96 button whose
                // top-left margin is (52,102).
                RadioButton b = new RadioButton()
                {
                    Style = Application.Current.Resources["MarkRadioButtonStyle"] as Style,
                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                    Width = c.Radius * 2.0,
                    Height = c.Radius * 2.0,
                    Margin = new Thickness(c.Center.X - c.Radius, c.Center.Y - c.Radius, 0, 0),
                    Tag = c
                };

                LayoutRoot.Children.Add(b);
                // Once in the grid the buttons share the parent's default radio group, so each
                // check unchecks the previous one and the last circle in the list ends up
                // selected.
                b.IsChecked = true;
            }
        }

        /// <summary>
        /// 拖动标记事件
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件</param>
        private void gestureListener_LayoutRoot_DragDelta(object sender, DragDeltaGestureEventArgs e)
        {
            RadioButton selectedMark = GetSelectedMark();
            if (selectedMark == null) return;

            double left = selectedMark.Margin.Left;
            double top = selectedMark.Margin.Top;

            // Drag deltas shift the top-left margin; the center is then recomputed as margin plus
            // half the size, e.g. margin (10,20) on a 96-wide button gives center (58,68).
            left += e.HorizontalChange;
            top += e.VerticalChange;

            selectedMark.Margin = new Thickness(left, top, 0, 0);

            Circle c = selectedMark.Tag as Circle;
            c.Center = new Point(left + selectedMark.Width / 2.0, top + selectedMark.Height / 2.0);
        }

        /// <summary>
        /// Size and position of the selected mark captured when a pinch starts; PinchDelta scales
        /// from these rather than from the live values, because DistanceRatio is measured against
        /// the pinch start.
        /// </summary>
        private double _currentWidth = 0.0;
        private double _currentLeft = 0.0;
        private double _currentTop = 0.0;

        /// <summary>
        /// 调整标记大小开始事件
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件</param>
        private void gestureListener_LayoutRoot_PinchStarted(object sender, PinchStartedGestureEventArgs e)
        {
            RadioButton selectedMark = GetSelectedMark();
            if (selectedMark == null) return;

            _currentWidth = selectedMark.Width;
            _currentLeft = selectedMark.Margin.Left;
            _currentTop = selectedMark.Margin.Top;
        }

        /// <summary>
        /// 调整标记大小事件
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件</param>
        private void gestureListener_LayoutRoot_PinchDelta(object sender, PinchGestureEventArgs e)
        {
            RadioButton selectedMark = GetSelectedMark();
            if (selectedMark == null) return;

            // For example, a starting width of 96 at left 0 with ratio 2 gives 192; the offset of
            // 48 moves left to -48, so the center stays put. Widths outside 96 to 480 leave the
            // mark unchanged.
            double width = _currentWidth * e.DistanceRatio;
            if (width > 480 || width < 96) return;

            double offset = (width - _currentWidth) / 2.0;

            selectedMark.Width = width;
            selectedMark.Height = width;
            double left = _currentLeft - offset;
            double top = _currentTop - offset;
            selectedMark.Margin = new Thickness(left, top, 0, 0);

            Circle c = selectedMark.Tag as Circle;
            c.Radius = selectedMark.Width / 2.0;
        }

        /// <summary>
        /// 获取当前选定的标记
        /// </summary>
        /// <returns>被选定的标记</returns>
        private RadioButton GetSelectedMark()
        {
            // Returns the first checked child, or null when no button is checked or there are no
            // marks.
            RadioButton result = null;

            foreach (object child in LayoutRoot.Children)
            {
                RadioButton b = child as RadioButton;
                bool? check = b.IsChecked;
                if (check.HasValue && check.Value)
                {
                    result = b;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// 添加标记
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件</param>
        private void applicationBarIconButton_AddCircle_Click(object sender, EventArgs e)
        {
            // New marks start at center (48,48) with radius 48, a 96-pixel button flush with the
            // top-left corner, matching the pinch minimum.
            Settings.MarkedCircles.Add(new Circle(new Point(48, 48), 48));
            LoadMarkedCirckes();
        }

        /// <summary>
        /// 删除标记
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件</param>
        private void applicationBarIconButton_DeleteCircle_Click(object sender, EventArgs e)
        {
            RadioButton selectedMark = GetSelectedMark();
            if (selectedMark == null) return;

            Circle c = selectedMark.Tag as Circle;
            // Remove finds this exact Circle object by reference, since Circle does not override
            // Equals.
            Settings.MarkedCircles.Remove(c);
            LoadMarkedCirckes();
        }

        /// <summary>
        /// 后退事件
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Goes back to the main page, which lets this page go.
            e.Cancel = true;
            NavigationService.GoBack();
        }
    }
}
