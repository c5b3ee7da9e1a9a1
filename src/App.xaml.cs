/*
 * Hosts the phone app: the constructor wires a global exception handler, builds the navigation
 * frame and, under a debugger, turns on the frame rate counter and disables idle detection. The
 * frame is created first and only made the RootVisual after its first navigation, through a
 * one-shot Navigated handler. Unhandled exceptions are shown to the user as a message box, except
 * ExitException, which is left unhandled so the runtime ends the app; pages throw it to quit.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace ImageShaker
{
    public partial class App : Application
    {
        /// <summary>
        /// 用于提供对话框、选择器等对象的框架。
        /// </summary>
        public PhoneApplicationFrame RootFrame { get; private set; }

        /// <summary>
        /// 构造函数，负责初始化程序等
        /// </summary>
        public App()
        {
            // 全局异常处理程序
            UnhandledException += Application_UnhandledException;

            // InitializeComponent loads the XAML before the frame is built, and
            // InitializePhoneApplication must run before any navigation so the Navigated hook is
            // in place when the first page arrives.
            InitializeComponent();
            InitializePhoneApplication();

            // 在调试模式中显示图形化的分析信息
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // 显示当前帧速率计数器
                Application.Current.Host.Settings.EnableFrameRateCounter = true;

                // 通过禁用应用程序空闲检测禁止显示应用程序框架，
                // 该检测将切入和切出图形处理模式。
                // 注意: 如果应用程序在超出正常操作过程的
                // 非常密集的 CPU 使用过程中运行，则应启用它。
                PhoneApplicationService.Current.UserIdleDetectionMode = IdleDetectionMode.Disabled;
            }
        }

        // 程序启动(例如，通过“启动”菜单)时执行的代码
        // 只有在第一次启动程序实例时才会执行此代码
        private void Application_Launching(object sender, LaunchingEventArgs e)
        {
        }

        // 程序位置改变时(例如，按下返回按钮)执行的代码
        // 每次程序从停用状态变更到占用状态或再次变更回停用状态
        // 都会执行此代码
        private void Application_Activated(object sender, ActivatedEventArgs e)
        {
        }

        // 程序位置更改后 (例如，继续返回到应用程序) 要执行的代码
        // 只有在第一次程序变为不使用状态时才会执行此代码
        private void Application_Deactivated(object sender, DeactivatedEventArgs e)
        {
        }

        // 应用程序关闭并显示退出提示时执行的代码
        private void Application_Closing(object sender, ClosingEventArgs e)
        {
        }

        // 流程导航失败时执行的代码
        private void RootFrame_NavigationFailed(object sender, System.Windows.Navigation.NavigationFailedEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // 在已中断的流程中发生了流程导航失败。
                System.Diagnostics.Debugger.Break();
            }
        }

        // 出现未处理的异常时执行的代码
        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // 出现未处理的异常，中断执行。
                System.Diagnostics.Debugger.Break();
            }

            // The exact type is compared, so only ExitException itself, not a subclass, passes
            // through; leaving Handled false is what ends the app.
            if (e.ExceptionObject.GetType() != typeof(ExitException))
            {
                // Marking every other exception handled keeps the app running after its message is
                // shown, for example when a photo chooser error is rethrown.
                e.Handled = true;
                MessageBox.Show(e.ExceptionObject.Message, "错误", MessageBoxButton.OK);
            }
        }

        #region 电话应用程序初始化

        // 避免双重初始化
        private bool phoneApplicationInitialized = false;

        // 请勿向此方法中添加任何其他代码
        private void InitializePhoneApplication()
        {
            // The flag turns a second call into a no-op, so the frame and its handlers are
            // attached once.
            if (phoneApplicationInitialized)
                return;

            // 创建框架，但先不将其设置为 RootVisual；这允许初始
            // 屏幕保持有效状态。
            RootFrame = new PhoneApplicationFrame();
            // CompleteInitializePhoneApplication detaches itself after setting RootVisual, so
            // later navigations don't reach it.
            RootFrame.Navigated += CompleteInitializePhoneApplication;

            // 处理导航故障
            RootFrame.NavigationFailed += RootFrame_NavigationFailed;
            phoneApplicationInitialized = true;
        }

        // 请勿向此方法中添加任何其他代码
        private void CompleteInitializePhoneApplication(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
            // 将框架设置为 RootVisual，使矩阵可以呈现在其上呈现。
            if (RootVisual != RootFrame)
                RootVisual = RootFrame;

            // 删除此处理程序，因为它不再需要
            RootFrame.Navigated -= CompleteInitializePhoneApplication;
        }

        #endregion
    }
}
