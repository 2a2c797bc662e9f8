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
            childForm.Show();
        }
    }
}
