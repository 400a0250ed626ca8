using GalriRa.DataAccess.Extensions;
using GalriRa.DataAccess.InternalDocuments;
using GalriRa.DataAccess.Services;
using GalriRa.Persistence.InternalDocuments;

namespace GalriRa.DataAccess.Migrations;

/// <summary>
/// Converts the plain attachment name list into V2 attachment records, each marked as version 1.
/// </summary>
public class LocalDocumentAttachmentsV2Migrator<TInternalDocument> : ILocalDocumentAttachmentsV2Migrator<TInternalDocument>
    where TInternalDocument : DocumentBase
{
    /// <summary>
    /// A canonical collection of empty attachments for documents with no V1 attachments. Prevents the memory overhead of
    /// multiple instantiation of multiple empty List&lt;&gt; instances.
    /// </summary>
    private static readonly List<Attachment> s_emptyAttachments = new List<Attachment>(0);
    /// <inheritdoc />
    public Task MigrateAsync(TInternalDocument internalDocument)
    {
        if (internalDocument is null)
            throw new ArgumentNullException(nameof(internalDocument));

        // A null list maps to the shared empty list. That list is shared by every such document,
        // so nothing may add to it in place.
        var v2Attachments = internalDocument.Attachments
            ?.Select(a => new Attachment
            {
                Name = a,
                Version = 1,
            })
            .ToList() ?? s_emptyAttachments;

        internalDocument.AttachmentsV2 = v2Attachments;

        return Task.CompletedTask;
    }
}

/// <summary>
/// Turns ModifiedTime from UTC ticks into Unix seconds. Running it twice on the same document would
/// treat seconds as ticks and corrupt the value.
/// </summary>
public class LocalDocumentModifiedTimeMigrator<TInternalDocument> : ILocalDocumentModifiedTimeMigrator<TInternalDocument>
    where TInternalDocument : DocumentBase
{
    /// <inheritdoc />
    public Task MigrateAsync(TInternalDocument internalDocument)
    {
        if (internalDocument == null)
            throw new ArgumentNullException(nameof(internalDocument));

        // For example, ticks 621355968000000000 (1970-01-01 UTC) become 0.
        internalDocument.ModifiedTime = new DateTimeOffset(new DateTime(internalDocument.ModifiedTime, DateTimeKind.Utc)).ToUnixTimeSeconds();
        return Task.CompletedTask;
    }
}

/// <summary>
/// Sets or clears the ReImport flag from the injected predicate. The stored flag therefore always
/// matches the predicate's current answer.
/// </summary>
public class LocalOutingReImportMigrator : ILocalOutingReImportMigrator<Outing>
{

    // PDR 1.8.0.7 is the latest stable version of PDR 1. 1.8.0.8 was the first beta version of 
    // PDR 2, and 1.8.0.9 and 1.8.0.10 were betas that users may have experienced issues on support 
    // forums and emailed us about that included Lacuna attachments.
    private static readonly Version s_fixedInRaceVersion = Version.Parse("1.8.0.8");
    private static readonly Version s_pdrTwoVersion = Version.Parse("4.0");
    private Predicate<Outing> m_shouldReimport;
    

    public LocalOutingReImportMigrator(Predicate<Outing> shouldReimport)
    {
        m_shouldReimport = shouldReimport ?? throw new ArgumentNullException(nameof(shouldReimport));
    }

    /// <inheritdoc />
    public Task MigrateAsync(Outing internalDocument)
    {
        if (internalDocument == null)
            throw new ArgumentNullException(nameof(internalDocument));

        if (m_shouldReimport(internalDocument))
            internalDocument.Flags |= OutingFlags.ReImport;
        else
            internalDocument.Flags &= ~OutingFlags.ReImport;

        return Task.CompletedTask;
    }

    /// <summary>
    /// Checks if the provided outing is from a version of PDR 1.
    /// </summary>
    /// <param name="internalOuting">The outing to check.</param>
    /// <returns>Returns true if the outing is from a version of PDR 1; otherwise false.</returns>
    public static bool IsComingFromPDR1(Outing internalOuting)
    {
        if (internalOuting == null)
            throw new ArgumentNullException(nameof(internalOuting));
        try
        {
            return (internalOuting.ApplicationInfo?.Name?.Contains("Race", StringComparison.Ordinal) ?? false) &&
               Version.Parse(internalOuting.ApplicationInfo.Version) < s_fixedInRaceVersion &&
               Version.Parse(internalOuting.FileFormatInfo.Version) < s_pdrTwoVersion;
        }
        catch (Exception)
        {
            return false;
        }
    }
}

/// <summary>
/// Recomputes every outing's Name from its local created time, overwriting any existing name, and
/// stores that time as ticks.
/// </summary>
public class LocalUnnamedAndLocalCreatedTimeOutingMigrator : ILocalUnnamedAndLocalCreatedTimeOutingMigrator
{
    private readonly IOutingDefaultNameService m_outingDefaultNameService;
    private readonly IOutingPropertyService m_outingPropertyService;

    public LocalUnnamedAndLocalCreatedTimeOutingMigrator(IOutingDefaultNameService outingDefaultNameService, IOutingPropertyService outingPropertyService)
    {
        m_outingDefaultNameService = outingDefaultNameService.ThrowIfNull(nameof(outingDefaultNameService));
        m_outingPropertyService = outingPropertyService.ThrowIfNull(nameof(outingPropertyService));
    }

    /// <inheritdoc />
    public Task MigrateAsync(Outing internalDocument)
    {
        _ = internalDocument.ThrowIfNull(nameof(internalDocument));

        var (hasLocalCreatedTimeAttribute, localCreatedTime) = m_outingPropertyService.TryExtractLocalCreatedTime(internalDocument);

        // priority:
        // 1. localCreatedTime attribute if it exists
        // 2. localCreatedTime derived from utc createdTime

        var newLocalCreatedTime = hasLocalCreatedTimeAttribute
            ? localCreatedTime
            : new DateTime(internalDocument.CreatedTime, DateTimeKind.Utc).ConvertToDefaultLocalCreatedTime();

        internalDocument.Name = m_outingDefaultNameService.Generate(newLocalCreatedTime);
        internalDocument.LocalCreatedTime = newLocalCreatedTime.Ticks;

        return Task.CompletedTask;
    }
}
