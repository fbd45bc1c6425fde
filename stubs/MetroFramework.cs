// Stand-in for the MetroFramework UI library, which no package registry here serves:
// MetroForm is a plain Windows Forms Form.
namespace MetroFramework.Forms
{
    public class MetroForm : System.Windows.Forms.Form
    {
    }
}
