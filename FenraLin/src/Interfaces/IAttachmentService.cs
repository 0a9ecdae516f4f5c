/*
 * Contract that carries out an attachment action, optionally on an existing item, and
 * asynchronously returns the resulting item.
 */
using System.Threading.Tasks;
using FenraLin.Models;
using FenraLin.Services;

namespace FenraLin.Interfaces
{
    public interface IAttachmentService
    {
        Task<AttachmentItem> SolveAttachment(AttachmentAction arg, AttachmentItem optional = null);
    }
}
