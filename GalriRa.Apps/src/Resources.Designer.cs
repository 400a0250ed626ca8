namespace GalriRa.Apps
{
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    public class Resources
    {
        static ResourceManager? resourceMan;
        static CultureInfo? resourceCulture;

        internal Resources()
        {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    ResourceManager temp = new ResourceManager("GalriRa.Apps.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }

                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public static CultureInfo? Culture
        {
            get
            {
                return resourceCulture;
            }
            set
            {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete outing failed..
        /// </summary>
        public static string DeleteOutingOperation_Failed
        {
            get
            {
                return ResourceManager.GetString("DeleteOutingOperation_Failed", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete track failed..
        /// </summary>
        public static string DeleteTrackOperation_Failed
        {
            get
            {
                return ResourceManager.GetString("DeleteTrackOperation_Failed", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Delete user note failed..
        /// </summary>
        public static string DeleteUserNoteOperation_Failed
        {
            get
            {
                return ResourceManager.GetString("DeleteUserNoteOperation_Failed", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Country Code.
        /// </summary>
        public static string OutingPropertyMetadataRepository_CountryCode
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_CountryCode", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fastest Lap Time.
        /// </summary>
        public static string OutingPropertyMetadataRepository_FastestLapTime
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_FastestLapTime", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Language Code.
        /// </summary>
        public static string OutingPropertyMetadataRepository_Language
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_Language", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Local Date.
        /// </summary>
        public static string OutingPropertyMetadataRepository_LocalDate
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_LocalDate", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Local Time.
        /// </summary>
        public static string OutingPropertyMetadataRepository_LocalTime
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_LocalTime", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Max Abs Lateral G-Force.
        /// </summary>
        public static string OutingPropertyMetadataRepository_MaximumAbsoluteLateralAcceleration
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_MaximumAbsoluteLateralAcceleration", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Maximum Speed.
        /// </summary>
        public static string OutingPropertyMetadataRepository_MaximumSpeed
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_MaximumSpeed", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Mean Air Temperature.
        /// </summary>
        public static string OutingPropertyMetadataRepository_MeanAirTemperature
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_MeanAirTemperature", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Time Zone.
        /// </summary>
        public static string OutingPropertyMetadataRepository_TimeZone
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_TimeZone", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Total Distance.
        /// </summary>
        public static string OutingPropertyMetadataRepository_TotalDistance
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_TotalDistance", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tyre Front Left Pressure Maximum.
        /// </summary>
        public static string OutingPropertyMetadataRepository_TyreFrontLeftPressureMaximum
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_TyreFrontLeftPressureMaximum", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tyre Front Left Pressure Starting.
        /// </summary>
        public static string OutingPropertyMetadataRepository_TyreFrontLeftPressureStarting
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_TyreFrontLeftPressureStarting", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tyre Front Right Pressure Maximum.
        /// </summary>
        public static string OutingPropertyMetadataRepository_TyreFrontRightPressureMaximum
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_TyreFrontRightPressureMaximum", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tyre Front Right Pressure Starting.
        /// </summary>
        public static string OutingPropertyMetadataRepository_TyreFrontRightPressureStarting
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_TyreFrontRightPressureStarting", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tyre Rear Left Pressure Maximum.
        /// </summary>
        public static string OutingPropertyMetadataRepository_TyreRearLeftPressureMaximum
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_TyreRearLeftPressureMaximum", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tyre Rear Left Pressure Starting.
        /// </summary>
        public static string OutingPropertyMetadataRepository_TyreRearLeftPressureStarting
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_TyreRearLeftPressureStarting", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tyre Rear Right Pressure Maximum.
        /// </summary>
        public static string OutingPropertyMetadataRepository_TyreRearRightPressureMaximum
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_TyreRearRightPressureMaximum", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Tyre Rear Right Pressure Starting.
        /// </summary>
        public static string OutingPropertyMetadataRepository_TyreRearRightPressureStarting
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_TyreRearRightPressureStarting", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unit Scheme.
        /// </summary>
        public static string OutingPropertyMetadataRepository_UnitScheme
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_UnitScheme", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to UTC Date.
        /// </summary>
        public static string OutingPropertyMetadataRepository_UtcDate
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_UtcDate", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Vehicle Name.
        /// </summary>
        public static string OutingPropertyMetadataRepository_VehicleName
        {
            get
            {
                return ResourceManager.GetString("OutingPropertyMetadataRepository_VehicleName", resourceCulture)!;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cancelling....
        /// </summary>
        public static string ProgressViewModel_Cancelling
        {
            get
            {
                return ResourceManager.GetString("ProgressViewModel_Cancelling", resourceCulture)!;
            }
        }
    }
}
