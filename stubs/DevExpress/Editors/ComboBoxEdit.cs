// Stands in for DevExpress.Maui.Editors' ComboBoxEdit; the app only names its type, to give it an accessibility handler.
namespace DevExpress.Maui.Editors;

public class ComboBoxEdit : EditBase
{
}
