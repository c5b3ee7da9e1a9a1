/*
 * Shows the photo jiggling when the phone is shaken sideways. On first load it builds 21 frames
 * from the stored stream and marked circles and wires the accelerometer and a 300 ms timer;
 * navigation starts and stops both. A reading beyond ±1 on the X axis sets the shake value to ±10
 * and starts the timer, and each tick flips and damps that value and shows the frame it maps to,
 * until it settles on the unshaken middle frame.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Media.Imaging;
using Microsoft.Devices.Sensors;
using System.Windows.Threading;

namespace ImageShaker
{
    public partial class ShakeImage : PhoneApplicationPage
    {
        /// <summary>
        /// 待显示的图像
        /// </summary>
        private WriteableBitmap[] _images = null;

        /// <summary>
        /// 加速器
        /// </summary>
        private Accelerometer _accelerometer = null;

        /// <summary>
        /// 刷新定时器
        /// </summary>
        private DispatcherTimer _updateTimer = null;

        /// <summary>
        /// 当前抖动量
        /// </summary>
        private double _shakeValue = 0.0;

        public ShakeImage()
        {
            InitializeComponent();

            //图像加载完毕生成抖动图像
            this.Loaded += new RoutedEventHandler(ShakeImage_Loaded);

            InitData();
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        private void InitData()
        {
            //实例化加速器
            _accelerometer = new Accelerometer();

            //实例化刷新定时器
            _updateTimer = new DispatcherTimer();
        }

        private void ShakeImage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded is raised again on each return to this page; the frames and handlers are
            // made once.
            this.Loaded -= new RoutedEventHandler(ShakeImage_Loaded);

            //从流中创建图像
            BitmapImage image = new BitmapImage();
            image.SetSource(Settings.SelectedImageStream);
            WriteableBitmap wb = new WriteableBitmap(image);

            //生成抖动图像
            _images = ShakeImageUtility.GetShakenImages(wb, Settings.MarkedCircles);

            //开始监控加速数据
            _accelerometer.CurrentValueChanged += new EventHandler<SensorReadingEventArgs<AccelerometerReading>>(_accelerometer_CurrentValueChanged);

            //设置刷新定时器
            _updateTimer.Interval = TimeSpan.FromMilliseconds(300);
            _updateTimer.Tick += new EventHandler(_updateTimer_Tick);

            textBlock_Loading.Visibility = Visibility.Collapsed;
        }

        private void _accelerometer_CurrentValueChanged(object sender, SensorReadingEventArgs<AccelerometerReading> e)
        {
            //改变线程去处理UI，不然就会抛异常
            this.Dispatcher.BeginInvoke(() =>
                {
                    //左右晃动超过阈值，启动timer刷新页面上图片
                    if (e.SensorReading.Acceleration.X > 1)
                    {
                        // A fresh reading overwrites any decaying value, so a shake during an
                        // ongoing jiggle restarts it at full strength.
                        _shakeValue = 10;
                        _updateTimer.Start();
                    }
                    if (e.SensorReading.Acceleration.X < -1)
                    {
                        _shakeValue = -10;
                        _updateTimer.Start();

                    }
                });
        }

        private void _updateTimer_Tick(object sender, EventArgs e)
        {
            // The timer stops on the tick that finds the value already zero, but that tick still
            // runs through and shows frame 10.
            if (_shakeValue == 0)
            {
                _updateTimer.Stop();
            }

            // Starting from 10 the ticks show indexes 1, 17, 3, 15, 5, 13, 6, 12, 7; then 1.96
            // falls under the cutoff and frame 10 is shown.
            _shakeValue *= -0.85;

            if (Math.Abs(_shakeValue) <= 2)
            {
                _shakeValue = 0;
            }

            // Index 10 holds the unshaken frame, and 0 and 20 the strongest opposite shifts; after
            // the damping above the value stays within ±8.5, so the index lies between 1 and 18.
            int index = (int)(_shakeValue + 10);

            WriteableBitmap newSource = _images[index];
            this.image_Image.Source = newSource;
        }

        /// <summary>
        /// 页面跳转事件
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // The timer also starts here with the value at zero, so its first tick shows frame 10
            // and stops it.
            _accelerometer.Start();
            _updateTimer.Start();

            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// 页面离开事件
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnNavigatedFrom(System.Windows.Navigation.NavigationEventArgs e)
        {
            // Stopping both on leaving keeps sensor events and ticks from running while the page
            // is hidden.
            _accelerometer.Stop();
            _updateTimer.Stop();

            base.OnNavigatedFrom(e);
        }

        /// <summary>
        /// 后退事件
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Goes back to the main page, which lets this page, its frames and its sensor go.
            e.Cancel = true;
            NavigationService.GoBack();
        }
    }
}
