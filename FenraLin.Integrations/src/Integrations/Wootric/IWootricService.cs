/*
 * Contract for a Wootric survey client: it holds an auth token, creates or fetches end users,
 * records responses or declines by end-user id, and checks survey eligibility.
 */
using FenraLin.Integrations.Wootric.Entities;
using System.Threading.Tasks;

namespace FenraLin.Integrations.Wootric
{
    public interface IWootricService
    {
        WootricAuthToken Token { get; set; }

        Task<EndUser> CreateUser(string userId, string eMail, bool IsLeader);

        Task<bool> CreateResponse(int endUserId, int rating, string message);

        Task<bool> CreateDecline(int endUserId);

        Task<EndUser> GetEndUser(string userId);

        WootricAuthToken GetAuthToken();

        Task<bool> UserIsEligibleForSurvey(EndUser endUser);
    }
}
