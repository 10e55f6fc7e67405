/*
 * Refit client that fetches one drive by id, sending an "authorization: Bearer" header.
 */
using System.Threading.Tasks;
using Refit;

namespace lordanex
{
    [Headers("authorization: Bearer")]
    public interface IDriveAPI
    {
        [Get("/api/Drive/{driveId}")]
        Task<Drive> GetDrive(string driveId);
    }
}
