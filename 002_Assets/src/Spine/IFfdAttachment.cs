/*
 * Declares ApplyFFD, which answers with a bool for a given source attachment.
 */
namespace Spine;

public interface IFfdAttachment
{
    bool ApplyFFD(Attachment sourceAttachment);
}
