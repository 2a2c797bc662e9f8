using System.Windows.Forms;

namespace EIPBuilder.EIP
{
    /// <summary>
    /// 將表單 (NWForm, NWDEForm) 包成控制項, 放進主視窗的文件分頁
    /// </summary>
    public class UserControl_Form : UserControl
    {
        public Form ChildForm { get; private set; }

        public UserControl_Form(Form childForm)
        {
            ChildForm = childForm;
            childForm.TopLevel = false;
            childForm.FormBorderStyle = FormBorderStyle.None;
            childForm.Dock = DockStyle.Fill;
            Controls.Add(childForm);
        }

        /// <summary>
        /// The form is shown once the document is in place and its caller has filled it (its own tabs
        /// added), not while it is being built.
        /// </summary>
        protected override void OnHandleCreated(System.EventArgs e)
        {
            base.OnHandleCreated(e);
            BeginInvoke(new System.Action(ChildForm.Show));
        }
    }
}
