/*
 * Autofac module for the persistence building blocks. The attachments collection factory and the
 * attachment translator are each registered as one shared instance. Attachments, thumbnails and
 * thumbnail pairs get a new instance on every resolve.
 */
using Autofac;
using GalriRa.Persistence.Documents;
using GalriRa.Persistence.InternalDocuments.Translators;
using Qualefen.Attributes;

namespace GalriRa.Persistence
{
	public class PersistenceModule : Module
	{
		protected override void Load([ValidatedNotNull] ContainerBuilder builder)
		{
			base.Load(builder);

			builder
				.RegisterType<Attachment>()
				.As<IAttachment>();

			builder
				.RegisterType<AttachmentsCollectionFactory>()
				.As<IAttachmentsCollectionFactory>()
				.SingleInstance();

			builder
				.RegisterType<AttachmentTranslator>()
				.As<IAttachmentTranslator>()
				.SingleInstance();

			builder
				.RegisterType<Thumbnail>()
				.As<IThumbnail>();

			builder
				.RegisterType<Thumbnails>()
				.As<IThumbnails>();
		}
	}
}
