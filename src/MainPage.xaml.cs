/*
 * Main page: on first visit it asks the user to confirm age and quits through ExitException if
 * refused, then shows the chosen photo. The photo chooser stores the picked stream in Settings,
 * and LoadImage enables the mark and shake buttons only when a stream exists. Those buttons
 * navigate to the MarkImage and ShakeImage pages, which read the same stream and circle list from
 * Settings. Back on this page also throws ExitException, so the app closes instead of navigating
 * back.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Tasks;
using Microsoft.Phone.Shell;
using System.Windows.Media.Imaging;

namespace ImageShaker
{
    public partial class MainPage : PhoneApplicationPage
    {
        public MainPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 页面跳转事件
        /// </summary>
        /// <param name="e">参数</param>
        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            // IsWarned lives only in a static field, so the warning appears once per process run
            // and again after a restart.
            if (!Settings.IsWarned)
            {
                // Any result other than OK, including a dismissed box, counts as refusal.
                if (MessageBox.Show("此程序可能包含成人内容，如果您未满18岁，请点击“取消”以退出程序，否则点击“确定”继续使用。", "警告", MessageBoxButton.OKCancel) != MessageBoxResult.OK)
                {
                    //点取消
                    throw new ExitException();
                }
                Settings.IsWarned = true;
            }

            // Called on every arrival, including returns from the other pages, so the button state
            // follows the current stream.
            LoadImage();
            base.OnNavigatedTo(e);
        }

        /// <summary>
        /// 加载图片
        /// </summary>
        private void LoadImage()
        {
            // With a stream, the photo is shown and the application bar buttons at positions 1 and
            // 2 are enabled; without one they are disabled, so reordering the bar's buttons
            // changes which ones this affects.
            if (Settings.SelectedImageStream != null)
            {
                BitmapImage image = new BitmapImage();
                image.SetSource(Settings.SelectedImageStream);
                this.image_Image.Source = image;
                (this.ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = true;
                (this.ApplicationBar.Buttons[2] as ApplicationBarIconButton).IsEnabled = true;
            }
            else
            {
                (this.ApplicationBar.Buttons[1] as ApplicationBarIconButton).IsEnabled = false;
                (this.ApplicationBar.Buttons[2] as ApplicationBarIconButton).IsEnabled = false;
            }
        }

        /// <summary>
        /// 选择图片
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件</param>
        private void applicationBarIconButton_SelectImage_Click(object sender, EventArgs e)
        {
            PhotoChooserTask photoChooserTask = new PhotoChooserTask();
            photoChooserTask.ShowCamera = true;
            // Asks the chooser to crop the picked photo to 480 by 728 pixels.
            photoChooserTask.PixelWidth = 480;
            photoChooserTask.PixelHeight = 728;
            photoChooserTask.Completed += new EventHandler<PhotoResult>(photoChooserTask_Completed);
            photoChooserTask.Show();
        }

        private void photoChooserTask_Completed(object sender, PhotoResult e)
        {
            if (e.Error != null)
            {
                // Rethrowing sends the error to App's unhandled exception handler, which shows its
                // message and keeps the app running.
                throw e.Error;
            }

            // The stream is stored even when ChosenPhoto is null, in which case LoadImage disables
            // the buttons again.
            Settings.SelectedImageStream = e.ChosenPhoto;
            LoadImage();
        }

        /// <summary>
        /// 标记区域
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件</param>
        private void applicationBarIconButton_MarkImage_Click(object sender, EventArgs e)
        {
            // Checked here because MarkImage passes the stream to SetSource without a null check
            // of its own.
            if(Settings.SelectedImageStream==null)
            {
                MessageBox.Show("请先选择图片。", "提示", MessageBoxButton.OK);
                return;
            }

            NavigationService.Navigate(new Uri("/MarkImage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// 开始抖动
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件</param>
        private void applicationBarIconButton_StartShake_Click(object sender, EventArgs e)
        {
            if (Settings.SelectedImageStream == null)
            {
                MessageBox.Show("请先选择图片。", "提示", MessageBoxButton.OK);
                return;
            }

            NavigationService.Navigate(new Uri("/ShakeImage.xaml", UriKind.Relative));
        }

        /// <summary>
        /// 显示关于信息
        /// </summary>
        /// <param name="sender">事件发送者</param>
        /// <param name="e">事件</param>
        private void applicationBarMenuItem_About_Click(object sender, EventArgs e)
        {
            string product = GetProduct();
            string version = GetVersion();
            string company = GetCompany();
            // The About text joins product, version, company and this mail address, one per line.
            string mail = "author@mail.example";
            string information = string.Format("{0}\r\n版本：{1}\r\n作者：{2}\r\n电子邮件：{3}", product, version, company, mail);

            MessageBox.Show(information, "关于", MessageBoxButton.OK);
        }

        /// <summary>
        /// 获取产品信息
        /// </summary>
        /// <returns>产品信息</returns>
        private string GetProduct()
        {
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            // If the assembly lacks this attribute the as-cast gives null and reading Product
            // throws, which App's handler reports as a message; GetCompany behaves the same way.
            AssemblyProductAttribute productAttribute = Attribute.GetCustomAttribute(currentAssembly, typeof(AssemblyProductAttribute)) as AssemblyProductAttribute;
            return productAttribute.Product;
        }

        /// <summary>
        /// 获取当前版本
        /// </summary>
        /// <returns>当前版本</returns>
        private string GetVersion()
        {
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            Match vesionMatch = Regex.Match(currentAssembly.FullName, @"\d+\.\d+\.\d+\.\d+");
            return vesionMatch.Value;
        }

        /// <summary>
        /// 获取公司信息
        /// </summary>
        /// <returns>公司信息</returns>
        private string GetCompany()
        {
            Assembly currentAssembly = Assembly.GetExecutingAssembly();
            AssemblyCompanyAttribute companyAttribute = Attribute.GetCustomAttribute(currentAssembly, typeof(AssemblyCompanyAttribute)) as AssemblyCompanyAttribute;
            return companyAttribute.Company;
        }

        /// <summary>
        /// 后退事件
        /// </summary>
        /// <param name="e">内容</param>
        protected override void OnBackKeyPress(System.ComponentModel.CancelEventArgs e)
        {
            // Cancelling stops the default back navigation, and the exception then ends the app
            // through App's handler.
            e.Cancel = true;
            throw new ExitException();
        }
    }
}
