/*
 * Wraps a stored file attachment into an upload object tagged with the current session's HR
 * employee id.
 */
using FenraLin.Database.Models;
using FenraLin.Integrations.HrApi.Entities.API;

namespace FenraLin.Services.Dispatcher
{
	public static class PostFileExtensions
	{
		/// <summary>
		/// The employee id comes from the session, not from the attachment. FileData is assigned,
		/// not cloned.
		/// </summary>
		public static PostFileAttachment CopyFrom(this FileAttachment entry, Session session)
		{
			var returnValue = new PostFileAttachment()
			{
				FileData = entry.FileData,
				FileName = entry.FileName,
				EmployeeId = session.HrEmployeeId
			};

			return returnValue;
		}
	}
}
