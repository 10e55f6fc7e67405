/*
 * Refit client for manifestations that fetches the current one or one by id, and posts a
 * start-or-stop body for a drive, getting back a boolean.
 */
using System.Threading.Tasks;
using Refit;

namespace lordanex
{
    [Headers("authorization: Bearer")]
    public interface IManifestationAPI
    {
        [Get("/api/Manifestation")]
        Task<Manifestation> GetManifestation();

        [Get("/api/Manifestation/{manifestationId}")]
        Task<Manifestation> GetManifestation(string manifestationId);

        [Post("/api/Manifestation/{driveId}")]
        Task<bool> StartOrStopManifestation(string driveId, [Body] FileStartStop startStop);
    }
}
