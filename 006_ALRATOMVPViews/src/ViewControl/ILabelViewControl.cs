/*
 * Control with a settable caption text, as a label.
 */
namespace ALRATO.MVP.Views.ViewControl
{
    public interface ILabelViewControl : IViewControl
    {
        string Caption { get; set; }
    }
}
