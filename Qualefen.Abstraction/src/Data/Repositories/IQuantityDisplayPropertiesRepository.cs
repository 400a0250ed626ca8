/*
 * Keeps one description factory per quantity tag, so a tag's description text comes from the
 * factory registered for it.
 */
using System;
using GalriRa.Tags.Schema;

namespace Qualefen.Data.Repositories {
	public interface IQuantityDisplayPropertiesRepository {
		string GetDescription(QuantityTag quantityTag);
		void RegisterDescriptionFactory(QuantityTag tag, Func<string> factory);
	}
}
