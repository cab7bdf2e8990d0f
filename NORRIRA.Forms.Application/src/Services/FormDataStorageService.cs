/*
 * Stores form submissions in the Mongo "FormData" collection and reads them back as plain
 * dictionaries. SaveAsync turns the submitted dictionary into BSON with a shared
 * DictionarySerializer, adds ids, owner, tags and a UTC timestamp, and inserts it. The list query
 * filters by form and optional owner, adds an extra match from the extended-data service, keeps
 * one document per ReferenceId, and merges each document with extended data without replacing
 * stored keys. The single query matches by ReferenceId, owner and ObjectId, and returns the stored
 * values with the form identifiers as metadata.
 */
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using MongoDB.Driver;

using LANBERO.Application.Common.MongoDb;
using LANBERO.Shared.Models;

using NORRIRA.Forms.Application.Common.Interfaces;
using NORRIRA.Forms.Interface.Adapter.DTO.FormsDataDTO;
using NORRIRA.Forms.Mongo.Domain.Common.Converters;
using NORRIRA.Forms.Mongo.Domain.Common.Extensions;

using MongoEntities = NORRIRA.Forms.Mongo.Domain.Entities;



namespace NORRIRA.Forms.Application.Services;
public class FormDataStorageService : IFormDataStorageService
{
    #region Private Fields

    private readonly IMongoUnitOfWork _mongoUnitOfWork;
    private readonly IFormExtendedDataService _formExtendedDataService;
    private readonly ILogger<FormDataStorageService> _logger;
    /// <summary>
    /// Created once in the constructor and reused by every SaveAsync call to convert dictionaries
    /// to BSON.
    /// </summary>
    private readonly DictionarySerializer dictionarySerializer;
    #endregion Private Fields

    #region Public Constructors

    public FormDataStorageService(IMongoUnitOfWork mongoUnitOfWork,
        IFormExtendedDataService formExtendedDataService,
        ILogger<FormDataStorageService> logger)
    {
        _mongoUnitOfWork = mongoUnitOfWork;
        _formExtendedDataService = formExtendedDataService;
        _logger = logger;
        dictionarySerializer = new DictionarySerializer();
    }
    #endregion Public Constructors

    #region Public Methods

    public async Task<object> SaveAsync(FormDataSubmit formData, CancellationToken cancellationToken)
    {
        var repo = _mongoUnitOfWork.GetRepository<MongoEntities.FormData>("FormData");
        var bsonDoc = formData.FormData.ToBsonDocument(dictionarySerializer);
        // FormId falls back to Guid.Empty when absent. ReferenceId holds the request id as text;
        // the list query groups on it and the single query filters on it.
        var formDataEntity = new MongoEntities.FormData
        {
            FormId = formData.FormId ?? Guid.Empty,
            FormVersionId = formData.FormVersionId,
            Data = bsonDoc,
            OwnerId = formData.OwnerId,
            CreatedOn = DateTimeOffset.UtcNow,
            ReferenceId = formData.RequestId.ToString()!,
            FormUniqueId = formData.FormUniqueId,
        };

        _logger.LogInformation("BsonDocument: {doc}", bsonDoc);

        foreach (var tag in formData.FormTags)
        {
            // A null tag value is stored as an empty string, so every stored tag has a non-null
            // Value.
            formDataEntity.Tags.Add(new MongoEntities.Tag { Key = tag.Key, Value = tag.Value ?? ""  });
        }

        _logger.LogInformation(bsonDoc.ToJson(new MongoDB.Bson.IO.JsonWriterSettings { Indent = true }));
        _logger.LogInformation("BsonDocument raw: {doc}", bsonDoc);

        await repo.Insert(formDataEntity, cancellationToken);

        // Id is read only after Insert has completed, so it is the value the entity holds once
        // stored.
        return formDataEntity.Id;
    }

    public async Task<PaginatedList<FormDataResponse>> GetFormDataAsync(Guid formId, Guid? ownerId, Dictionary<string, string> metaData, CancellationToken cancellationToken)
    {
        var repo = _mongoUnitOfWork.GetRepository<MongoEntities.FormData>("FormData");

        string? filterString = string.Empty;

        // Filter terms are built as a text string for BuildPipeline. The owner term is added only
        // for a non-null, non-empty owner, so Guid.Empty or null means all owners.
        filterString = $"formId|eq|{formId}";
        if (ownerId != null && ownerId != Guid.Empty)
        {
            filterString += $"+1|ownerId|eq|{ownerId}";
        }

        // When this returns null, no extra $match stage is added.
        var extendedFilter = await _formExtendedDataService.ExtendQuery(metaData);

        var pipeline = filterString.BuildPipeline<MongoEntities.FormData>();

        if (extendedFilter != null)
            pipeline = pipeline.Match(extendedFilter);

        // Groups by ReferenceId and keeps the last document of each group, in the order the
        // pipeline delivers them. Example: three documents with ReferenceId "r1" and one with "r2"
        // give two results.
        var grouped = pipeline
            .Group(x => x.ReferenceId, g => g.Last())
            .Project(x => x);


        var latestFormData = await (await repo.GetCollection().AggregateAsync(grouped, cancellationToken: cancellationToken))
                                    .ToListAsync(cancellationToken);

        // An initial count of 1 lets only one entry run the deserialize-and-merge block at a time,
        // so the GetExtendedData calls run one after another even though Task.WhenAll starts every
        // lambda.
        var throttler = new SemaphoreSlim(1);

        var res = await Task.WhenAll([.. latestFormData.Select(async x =>
        {
            await throttler.WaitAsync();

            try
            {
                // Nested documents and arrays go through the custom serializers, so nested values
                // come back as dictionaries and lists rather than BSON types.
                var deserializedData = BsonSerializer.Deserialize<Dictionary<string, object>>(
                    x.Data,
                    b =>
                    {
                        b.DynamicArraySerializer = new ArrayDictionarySerializer();
                        b.DynamicDocumentSerializer = new DictionarySerializer();
                    });

                var extendedData = await _formExtendedDataService.GetExtendedData(x.ReferenceId);

                // Stored form values win; extended data only fills keys the form data lacks.
                MergeWithoutOverwriting(deserializedData!, extendedData!);

                return new FormDataResponse
                {
                    Id = x.Id,
                    FormData = deserializedData
                };
            }
            finally
            {
                throttler.Release();
            }
        })]);

        // All results go into one list whose total count is their number, with page 1 and page
        // size 10.
        return PaginatedList<FormDataResponse>.CreateAsync(res, res.Length, 1, 10);
    }


    public async Task<FormDataResponse?> GetFormDataAsync(string id, object requestId, Guid ownerId, CancellationToken cancellationToken)
    {
        var repo = _mongoUnitOfWork.GetRepository<MongoEntities.FormData>("FormData");

        var filterString = string.Empty;
        // The filter stays empty when requestId is null and ownerId is Guid.Empty.
        if (requestId != null)
            filterString = $"ReferenceId|eq|{requestId}";

        if (ownerId != Guid.Empty)
            filterString += $"+1|ownerId|eq|{ownerId}";

        var mapPipeline = filterString.BuildPipeline<MongoEntities.FormData>();

        // A non-empty id must be a 24-digit hex string, otherwise the ObjectId constructor throws.
        // A null or empty id skips this stage.
        if (!string.IsNullOrEmpty(id))
            mapPipeline = mapPipeline.Match(new BsonDocument("_id", new ObjectId(id)));

        // Only the first matching document is used; the method returns null when none match.
        var res = await (await repo.GetCollection().AggregateAsync(mapPipeline, cancellationToken: cancellationToken))
                                    .FirstOrDefaultAsync(cancellationToken);

        if (res is null)
            return null;

        var deserializedData = BsonSerializer.Deserialize<Dictionary<string, object>>(
                    res.Data,
                    b =>
                    {
                        b.DynamicArraySerializer = new ArrayDictionarySerializer();
                        b.DynamicDocumentSerializer = new DictionarySerializer();
                    });

        // The "FormUniqueId" metadata entry is what the view fetch reads to load the form; Form is
        // left null here.
        return new FormDataResponse
        {
            Id = res.Id,
            FormData = deserializedData,
            Metadata =  new Dictionary<string, object?>
            {
                {"FormUniqueId", res.FormUniqueId },
                {"FormId", res.FormId },
                {"FormVersionId", res.FormVersionId }
            },
            Form = null
        };
    }
    #endregion Public Methods

    #region Public Static Methods

    /// <summary>
    /// Adds each key from updates that target lacks and leaves existing target entries untouched,
    /// changing target in place. Key matching follows target's comparer. Example: target {a:1} and
    /// updates {a:2, b:3} give {a:1, b:3}.
    /// </summary>
    public static void MergeWithoutOverwriting(Dictionary<string, object> target, Dictionary<string, object> updates)
    {
        foreach (var kvp in updates)
        {
            if (!target.ContainsKey(kvp.Key))
            {
                target.Add(kvp.Key, kvp.Value);  // Add missing key/value
            }
        }
    }
    #endregion Public Static Methods
}
