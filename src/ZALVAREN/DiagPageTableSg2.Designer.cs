namespace ZALVAREN
{
  namespace EddDtmSuite
  {
    namespace Runtime
    {
      namespace Controls
      {
        namespace ExListControl
        {
          namespace Page
          {
            partial class DiagPageTableSg2 : ExListPageBase
            {
              /// <summary> 
              /// Required designer variable.
              /// </summary>
              private System.ComponentModel.Container components = null;

              /// <summary> 
              /// Clean up any resources being used.
              /// </summary>
              /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
              protected override void Dispose(bool disposing)
              {
                if (disposing)
                {
                  if (components != null)
                  {
                    components.Dispose();
                  }
                }
                base.Dispose(disposing);
              }

              #region Вставленный код компонента

              /// <summary> 
              /// Required method for Designer support - do not modify 
              /// the contents of this method with the code editor.
              /// </summary>
              private void InitializeComponent()
              {
                this.SuspendLayout();
                // 
                // DiagPageTableSg2
                // 
                this.Name = "DiagPageTableSg2";
                this.Resize += new System.EventHandler(this.DiagPageTableSg2_Resize);
                this.ResumeLayout(false);

              }

              #endregion
            }
          }
        }
      }
    }
  }
}
