using System.Diagnostics;
using PWUtil.WPF.Controls;
using PWUtil5;
using ZALVAREN.DtmLib;

namespace ZALVAREN.ProjectWizzardPW6
{
    /// <summary>
    /// Interaction logic for ctrlUiWpFAbout.xaml: the about window the frame opens for the add-in (name and version).
    /// </summary>
    public partial class ctrlUiWpFAbout : ctrlPWBaseWPFControl
    {
        public ctrlUiWpFAbout()
        {
            InitializeComponent();
        }

        protected override bool OnControlInitialise()
        {
            OnLanguage();

            // The version shown is the file version of the add-in assembly.
            FileVersionInfo info = FileVersionInfo.GetVersionInfo(this.GetType().Assembly.Location);
            txtVersion.Text = info.FileMajorPart.ToString() + "." + info.FileMinorPart.ToString() + "." + info.FileBuildPart.ToString();

            return base.OnControlInitialise();
        }

        protected override void OnLanguage()
        {
            base.OnLanguage();
            lblTitle.Text = DtmTexte.Text("TextEditor_sId_180327_144602");
            ControlParent.BeginSetCaption(clsGuid.GetGuid(false), lblTitle.Text + " " + DtmTexte.Text("3398"), null, null);
        }
    }
}
