using GalriRa.Persistence.InternalDocuments;
using LiteDB;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GalriRa.DataAccess.LocalStorage.Sessions
{
    /// <summary>
    /// Keyset pagination. Instead of skipping rows, the next page starts after the last seek value
    /// seen, together with document IDs, to break ties. Callers must call UpdateSeekComponents with
    /// each fetched page, from the highest document to the lowest, before generating the next
    /// expression. Otherwise the same page is returned again.
    /// </summary>
    public interface ISeekingPaginationSession<TInternalDocument> : IPaginationSessionBase where TInternalDocument : DocumentBase
    {
        /// <summary>
        /// Updates the seek components for use in generating the seek expression.
        /// </summary>
        /// <param name="seekFields">The seek fields to update to. Specifically, the first component of the collection represents the highest document seen while the last component of the collection represents the lowest.</param>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        void UpdateSeekComponents(IReadOnlyList<(Guid documentId, BsonValue seekField)> seekFields);

        /// <summary>
        /// Extracts the seek field from the provided <paramref name="document"/>.
        /// </summary>
        /// <param name="document">The document to extract the seek field from.</param>
        /// <returns>A <see cref="BsonValue"/> containing the property value for the seek field.</returns>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        BsonValue ExtractSeekField(TInternalDocument document);

        /// <summary>
        /// Generates a seek expression that is used to determine the next element in the page.
        /// </summary>
        /// <param name="userId">The ID of the user.</param>
        /// <returns>A <see cref="BsonExpression"/>
        ///  represesnting the combined user ID, next page element expression.</returns>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        BsonExpression GenerateSeekExpression(string userId);
    }

    /// <summary>
    /// Creates a seeking session. The extractor must return the same field that sortFieldName
    /// names, or the seek expression will compare mismatched values.
    /// </summary>
    public interface ISeekingPaginationSessionFactory
    {
        /// <summary>
        /// The sort order is fixed for the session's lifetime here, unlike the skipping session.
        /// </summary>
        ISeekingPaginationSession<TInternalDocument> Create<TInternalDocument>(
            string sortFieldName,
            int maxItemsPerPage,
            PaginationSortOrder sortOrder,
            Func<TInternalDocument, BsonValue> seekFieldExtractor) where TInternalDocument : DocumentBase;
    }
}
