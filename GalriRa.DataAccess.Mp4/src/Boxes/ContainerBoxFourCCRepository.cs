/*
 * Keeps a set of FourCC strings for boxes that can hold child boxes, seeded from the constants of
 * FourCCs and extendable through Add or by registering more types. Register scans a type's public
 * static string constants and keeps those whose FourCCDescriptorAttribute reports
 * HasPotentialChildren. Contains then checks membership against everything accumulated so far.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System;

namespace GalriRa.DataAccess.Mp4.Boxes
{
    public class ContainerBoxFourCCRepository : IContainerBoxFourCCRepository
    {
        /// <summary>
        /// Uses the default string comparer, so lookups are ordinal and case-sensitive, and adding
        /// the same code twice keeps one entry.
        /// </summary>
        private readonly HashSet<string> m_containerBoxFourCCs = new();

        public ContainerBoxFourCCRepository()
        {
            // Register the known four CCs.
            Register(typeof(FourCCs));
        }

        /// <summary>
        /// Returns false for any code never added or registered, including codes from FourCCs whose
        /// attribute is missing or reports no children.
        /// </summary>
        public bool Contains(string fourCC)
        {
            return m_containerBoxFourCCs.Contains(fourCC);
        }

        public void Add(string fourCC)
        {
            m_containerBoxFourCCs.Add(fourCC);
        }

        public void Register(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            // Only public static fields are returned, so private or instance members of the type
            // are never considered.
            var fields = type.GetFields(BindingFlags.Public | BindingFlags.Static);
            foreach (var field in fields)
            {
                // Restricts the scan to const string fields, whose values GetRawConstantValue can
                // read below.
                if (field.FieldType == typeof(string) && field.IsLiteral && !field.IsInitOnly)
                {
                    var attribute = field.GetCustomAttribute<FourCCDescriptorAttribute>();
                    // A missing attribute yields null, which counts as false, so undecorated
                    // constants are skipped.
                    if (attribute?.HasPotentialChildren ?? false)
                    {
                        // Get the four CC.
                        var fourCC = field.GetRawConstantValue() as string;

                        // Add the four CC if it is not empty.
                        if (!string.IsNullOrEmpty(fourCC))
                        {
                            // Goes through Add, so a code already present from an earlier Register
                            // call or Add is not duplicated.
                            Add(fourCC);
                        }
                    }
                }
            }
        }
    }
}
