using GalriRa.Persistence.Documents;
using Qualefen;
using System;

namespace GalriRa.Persistence.Sync
{
	/// <summary>
	/// A document that can sync: the generic form adds a same-document check and an in-place update
	/// from another copy. The base form combines cloud identity, archiving, attachments and the
	/// local marker with local and cloud flags, change events and versions.
	/// </summary>
	public interface ISyncable<TSyncable> : ISyncable where TSyncable : class, ISyncable
	{
        bool RepresentsSameDocument(TSyncable other);

        void Update(TSyncable other);
	}

	public interface ISyncable : ICloudDocument, ICanArchive, ILocalDocument, IHasAttachments
    {
        bool IsLocal { get; set; }

        event EventHandler<ValueChangedEventArgs<bool>> IsLocalChanged;

        bool IsCloud { get; set; }

        event EventHandler<ValueChangedEventArgs<bool>> IsCloudChanged;

        int Version { get; }

        int LatestDocumentVersion { get; }
	}
}
