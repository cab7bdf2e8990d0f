/*
 * Enumerates the two media kinds, image and video.
 */
namespace NORRIRA.Forms.Domain.Entities.V2;

public enum MediaType
{
    Image,
    Video
}
