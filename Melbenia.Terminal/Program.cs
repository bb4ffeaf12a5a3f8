// The start of the Melbenia app on this machine, like a platform head (Android's MainActivity): it loads the app into the terminal platform.
using System;
using Melbenia.App.Helpers;
using Melbenia.App.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Terminal;

namespace Melbenia.Terminal
{
    public static class Program
    {
        public static void Main()
        {
            Init();
            TerminalPlatform.Run(() => new Melbenia.App.App(), Console.In, Console.Out);
        }

        public static void Init()
        {
            Forms.Init();
            DependencyService.Register<IFileService, FileService>();
            DependencyService.Register<IFileViewerService, FileViewerService>();
            DependencyService.Register<IAndroidMethods, AndroidMethods>();
        }
    }
}
