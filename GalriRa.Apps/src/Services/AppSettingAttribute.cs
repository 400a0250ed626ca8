/*
 * Marks a string constant field as an app setting, recording the setting's value type and,
 * optionally, a default read by reflection from a ChannelTags field named in the attribute.
 */
using GalriRa.Tags;
using Qualefen.Extensions;
using System;

namespace GalriRa.Apps.Services
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class AppSettingAttribute : Attribute
    {
        public AppSettingAttribute(Type settingValueType)
        {
            SettingValueType = settingValueType.ThrowIfNull(nameof(settingValueType));
        }

        public AppSettingAttribute(Type settingValueType, string defaultChannelTagName) : this(settingValueType)
        {
            defaultChannelTagName.ThrowIfNullOrWhiteSpace(nameof(defaultChannelTagName));

            // The name must match a public field of ChannelTags; GetValue(null) reads it as a
            // static field, and the tag's Value becomes DefaultValue.
            var tagField = typeof(ChannelTags).GetField(defaultChannelTagName);
            if (tagField is null)
            {
                throw new ArgumentException($"{defaultChannelTagName} is not a valid field of {nameof(ChannelTags)}.", nameof(defaultChannelTagName));
            }
            DefaultValue = ((Tags.Schema.ChannelTag)tagField.GetValue(null)).Value;
        }

        /// <summary>
        /// Stays null with the single-argument constructor unless it is given as a named argument.
        /// </summary>
        public object? DefaultValue { get; set; }

        public Type SettingValueType { get; }

        public bool Experimental { get; set; }
    }
}
