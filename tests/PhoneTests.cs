/*
 * Drives the whole app through the console phone. Each test calls Run, which resets the shared
 * Settings, feeds its lines in as typed input, captures everything printed, builds a new App and
 * runs it from MainPage. The assertions then read that text, often split on "page: " so that each
 * piece after the first holds one screen dump plus whatever was printed before the next one.
 * Picture writes a test PNG into a temporary folder, and Pixels decodes a saved file back into
 * pixel ints, so frames from ShakeImageUtility can be compared with what the app saved. Parallel
 * runs are turned off below because the Console streams and the static Settings are shared by
 * every test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Media.Imaging;
using ImageShaker;
using StbImageWriteSharp;
using WindowsPhone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ImageShaker.Tests
{
    /// <summary>
    /// The jobs, run from the start on the console phone as PhoneHost starts the app.
    /// </summary>
    public class PhoneTests
    {
        /// <summary>
        /// Created once for the test class and shared by every test; Picture overwrites the same
        /// picture.png each time it is called.
        /// </summary>
        private static readonly string Folder = Directory.CreateTempSubdirectory().FullName;

        /// <summary>
        /// The pages the last run showed, held weakly.
        /// </summary>
        private static readonly List<WeakReference> Shown = new List<WeakReference>();

        /// <summary>
        /// Starts a new App on the phone with the typed lines and returns what the phone printed.
        /// </summary>
        private static string Run(params string[] lines)
        {
            // Settings is static and outlives each App, so a previous test's warning flag, image
            // or marks would otherwise carry over; clearing the flag is what makes every run open
            // on the warning that each test first answers.
            Settings.IsWarned = false;
            Settings.SelectedImageStream = null;
            Settings.MarkedCircles.Clear();
            Shown.Clear();
            // Saved so the finally block can restore the real console even when the app throws;
            // later tests and the runner's own output depend on it.
            TextReader input = Console.In;
            TextWriter output = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetIn(new StringReader(string.Join("\n", lines)));
            Console.SetOut(printed);
            try
            {
                App app = new App();
                // Weak references record every page shown without keeping any alive, so the tilt
                // test can check afterwards which pages were let go.
                app.RootFrame.Navigated += (sender, e) => Shown.Add(new WeakReference(app.RootFrame.Content));
                Phone.Run(app.RootFrame, new Uri("/MainPage.xaml", UriKind.Relative));
            }
            finally
            {
                Console.SetIn(input);
                Console.SetOut(output);
            }
            return printed.ToString();
        }

        /// <summary>
        /// A 120 x 100 PNG whose columns differ.
        /// </summary>
        private static string Picture()
        {
            // Four bytes per pixel (red, green, blue, alpha) for 120 x 100 pixels.
            byte[] data = new byte[120 * 100 * 4];
            for (int i = 0; i < data.Length; i += 4)
            {
                // i / 4 % 120 is the column, so red is twice the column: 0, 2 … 238, all
                // different. For row 3, column 5, i = (3 * 120 + 5) * 4 = 1460, which gives red
                // 10.
                data[i] = (byte)(i / 4 % 120 * 2);
                // A row is 480 bytes, so green is the row number (3 in the example above); blue
                // stays 0 and alpha 255 keeps every pixel opaque.
                data[i + 1] = (byte)(i / 480);
                data[i + 3] = 255;
            }
            string path = Path.Combine(Folder, "picture.png");
            using (Stream stream = File.Create(path))
            {
                new ImageWriter().WritePng(data, 120, 100, ColorComponents.RedGreenBlueAlpha, stream);
            }
            return path;
        }

        private static int[] Pixels(string file)
        {
            BitmapImage image = new BitmapImage();
            image.SetSource(new MemoryStream(File.ReadAllBytes(file)));
            return new WriteableBitmap(image).Pixels;
        }

        [Fact]
        public void CancelAtTheWarningEndsTheApp()
        {
            // The app must close right after "cancel", so the output ends with the close line and
            // the later "screen" prints nothing.
            string printed = Run("cancel", "screen");

            Assert.Contains("[警告] ", printed);
            Assert.EndsWith("app closed (ExitException)" + Environment.NewLine, printed);
        }

        [Fact]
        public void ChoosingAPictureEnablesMarkAndShake()
        {
            string bad = Path.Combine(Folder, "bad.png");
            File.WriteAllText(bad, "no picture");

            // The split gives the dumps in order: [1] before any picture, [2] after the PNG, [3]
            // after an empty answer, [4] at the end. The errors for the bad and missing files are
            // printed after dump 3, so they fall into piece 3.
            string[] screens = Run("ok", "screen", "tap 选择图片", Picture(), "screen", "tap 选择图片", "", "screen",
                "tap 选择图片", bad, "tap 选择图片", Path.Combine(Folder, "missing.png"), "screen").Split("page: ");

            Assert.Contains("button: 标记区域 (disabled)", screens[1]);
            Assert.Contains("image: 120x100", screens[2]);
            Assert.Contains("button: 标记区域 (enabled)", screens[2]);
            Assert.Contains("button: 开始抖动 (enabled)", screens[2]);
            Assert.Contains("button: 开始抖动 (disabled)", screens[3]);
            Assert.Contains("[错误] unknown image type", screens[3]);
            Assert.Contains("[错误] Could not find file", screens[3]);
            Assert.Contains("button: 选择图片 (enabled)", screens[4]);
        }

        [Fact]
        public void AboutShowsProductVersionCompanyAndMail()
        {
            string printed = Run("ok", "tap 关于");

            Assert.Contains("[关于] 图片抖动\r\n版本：1.0.0.0\r\n作者：SampleAuthor\r\n电子邮件：author@mail.example", printed);
        }

        [Fact]
        public void BackOnTheMainPageEndsTheApp()
        {
            string printed = Run("ok", "back", "screen");

            Assert.EndsWith("app closed (ExitException)" + Environment.NewLine, printed);
        }

        [Fact]
        public void MarksAreAddedSelectedMovedResizedAndDeleted()
        {
            // Two marks are added and one is deleted. After going back and returning, the page
            // still shows the remaining mark, so marks persist in Settings. The two later deletes
            // must print no error, even though the second finds nothing left.
            string printed = Run("ok", "tap 选择图片", Picture(), "tap 标记区域", "tap 新标记", "tap 新标记", "tap 10 10",
                "drag 100 50", "pinch 2", "pinch 6", "tap 10 10", "tap 删除标记", "back", "tap 标记区域", "screen",
                "tap 删除标记", "tap 删除标记", "screen");

            string[] screens = printed.Split("page: ");
            Assert.Contains("mark: at 52,2 size 192x192 checked", screens[1]);
            Assert.Contains("background: 120x100", screens[1]);
            Assert.DoesNotContain("mark:", screens[2]);
            Assert.DoesNotContain("错误", printed);
            Assert.Empty(Settings.MarkedCircles);
        }

        [Fact]
        public void ATiltSwingsTheMarkedRegionAndComesToRest()
        {
            string picture = Picture();
            string rest = Path.Combine(Folder, "rest.png");
            string first = Path.Combine(Folder, "first.png");
            string end = Path.Combine(Folder, "end.png");

            // The clock moves only on "wait". A 0.5 tilt must leave the picture unchanged, a 1.5
            // tilt must show the second frame 300 ms later, and after 3000 ms more the picture
            // must be back at rest.
            string printed = Run("ok", "tap 选择图片", picture, "tap 标记区域", "tap 新标记", "drag 10 0", "back",
                "tap 开始抖动", "wait 300", "tilt 0.5", "wait 300", "save " + rest, "tilt 1.5", "wait 300", "save " + first,
                "wait 3000", "save " + end, "back");

            WriteableBitmap source = new WriteableBitmap(120, 100);
            Pixels(picture).CopyTo(source.Pixels, 0);
            // The expected frames are rebuilt from the same picture and the marks the run left in
            // Settings.
            WriteableBitmap[] frames = ShakeImageUtility.GetShakenImages(source, Settings.MarkedCircles);
            Assert.Equal(source.Pixels, Pixels(rest));
            Assert.NotEqual(source.Pixels, frames[1].Pixels);
            Assert.Equal(frames[1].Pixels, Pixels(first));
            Assert.Equal(source.Pixels, Pixels(end));
            Assert.EndsWith("navigated: MainPage" + Environment.NewLine, printed);
            // Back went back to the first main page and let the mark and shake pages go.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Assert.Single(Shown.Select(page => page.Target).Where(page => page != null).Distinct());
        }
    }
}
