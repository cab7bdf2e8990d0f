namespace NORRIRA.Forms.Shared.Enums;

/// <summary>
/// Each named value is a single bit, so several states can be combined, e.g. DataComplete |
/// ImageInProgress = 8 + 32 = 40.
/// </summary>
[System.Flags]
public enum SubmissionResultType
{
    /// <summary>
    /// None is zero and is not a bit; checking HasFlag(None) is true for every value.
    /// </summary>
    None,
    /// <summary>
    /// Indicates that the form result is ready and prepared.
    /// </summary>
    Ready = 1 << 0,
    /// <summary>
    /// Indicates that the form result is being processed.
    /// </summary>
    Started = 1 << 1,
    /// <summary>
    /// Indicates that the form's data is currently being sent to the service.
    /// </summary>
    DataInProgress = 1 << 2,
    /// <summary>
    /// Indicates that the form's data has been successfully sent to the service.
    /// </summary>
    DataComplete = 1 << 3,
    /// <summary>
    /// Indicates that the form's data has failed to send to the service.
    /// </summary>
    DataFailed = 1 << 4,
    /// <summary>
    /// Indicates that the form's image is currently being sent to the service.
    /// </summary>
    ImageInProgress = 1 << 5,
    /// <summary>
    /// Indicates that the form's image has been successfully sent to the service.
    /// </summary>
    ImageComplete = 1 << 6,
    /// <summary>
    /// Indicates that the form's image has failed to send to the service.
    /// </summary>
    ImageFailed = 1 << 7,
    /// <summary>
    /// Indicates that the form submit is complete
    /// </summary>
    Done = 1 << 8,
    /// <summary>
    /// The server could not store the submission.
    /// </summary>
    InternalServerError = 1 << 9,
    Pending = Ready,
    InProgress = Started,
    Completed = Done,
    Created = Completed,
    Failed = DataFailed,
    NotSuccessful = Failed,
}
