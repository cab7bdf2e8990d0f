/*
 * A MediatR request that carries one form submission, answered with a FormDataSubmitResponse: the
 * field values, the form's identity and version, image paths, metadata, timestamps and start and
 * end coordinates.
 */
using MediatR;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;


namespace NORRIRA.Forms.Mobile.Application.UseCases.api.FormsUsecase.Commands
{
    public class SubmitFormData : IRequest<FormDataSubmitResponse>
    {
        public Dictionary<string, object> FormData { get; set; }
        public Guid FormId { get; set; }
        public string FormUniqueId { get; set; }
        public object RequestId { get; set; }
        public int FormVersionId { get; set; }
        public List<string> ImagePaths { get; set; }
        /// <summary>
        /// Metadata starts as an empty dictionary, so it is non-null unless a caller sets null.
        /// FormData and ImagePaths start null.
        /// </summary>
        public Dictionary<string, object> Metadata { get; set; } = new Dictionary<string, object>();
        public DateTimeOffset? CompletedOn { get; set; }
        public DateTimeOffset? StartedOn { get; set; }
        public DateTimeOffset? LastModifiedOn { get; set; }
        public double? StartLatitude { get; set; }
        public double? StartLongitude { get; set; }
        public double? EndLatitude { get; set; }
        public double? EndLongitude { get; set; }
    }
}
