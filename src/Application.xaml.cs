using System;
using System.Windows;

namespace MementoMoriTool
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        public void InitializeComponent()
        {
            this.StartupUri = new System.Uri("Views/MainWindow.xaml", System.UriKind.Relative);
        }

        [System.STAThreadAttribute()]
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "7.0.0.0")]
        public static void Main()
        {
            MementoMoriTool.App app = new MementoMoriTool.App();
            app.InitializeComponent();
            app.Run();
        }
    }
}
