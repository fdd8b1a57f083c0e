/*
 * Contract giving an attachable item's name, properties and a way to show it.
 */
namespace Belmebex.Especs {
    public interface IAttachable
    {
        string                  GetAttachmentName();
        AttachmentProperties    GetProperties();
        void                    Show();
    }
}
