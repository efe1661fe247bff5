/*
 * Declares the setting definitions that reports read and keeps them in a private array so callers
 * can pick definitions by descriptor. Each definition is built with its own number, a value and up
 * to two descriptors. GetDefinitionsWithAnyOfTheseDescriptors filters that array. OneAsMany wraps
 * a single definition so it can go where a sequence is expected.
 */
using System.Collections.Generic;
using System.Linq;
using SettingDefinition = Encore.DataContainers.Entity.EntitySettingDefinition.SettingDefinition;

namespace Encore.DataContainers.Entity
{
    /// <summary>
    /// Every setting definition the reports read.
    /// </summary>
    public static class EntitySettingDefinitions
    {
        /// <summary>
        /// Only this definition is passed EnforceValues here.
        /// </summary>
        public static readonly SettingDefinition MinHoursPerDay = new SettingDefinition(1, 4, EntitySettingDescriptor.DefaultGroup, EntitySettingDescriptor.EnforceValues);
        public static readonly SettingDefinition LeakDisplayed = new SettingDefinition(2, 0, EntitySettingDescriptor.DefaultGroup);
        public static readonly SettingDefinition UnitOfPressure = new SettingDefinition(3, 0, EntitySettingDescriptor.DefaultGroup);
        public static readonly SettingDefinition UnitOfTemperature = new SettingDefinition(4, 0, EntitySettingDescriptor.DefaultGroup);
        public static readonly SettingDefinition PatientStartOfDayHour = new SettingDefinition(5, 12, EntitySettingDescriptor.PatientGroup);
        /// <summary>
        /// Unlike the others, this definition is passed no descriptor argument.
        /// </summary>
        public static readonly SettingDefinition UseNHSNumber = new SettingDefinition(6, false);
        public static readonly SettingDefinition EnableHistogramTable = new SettingDefinition(7, false, EntitySettingDescriptor.PatientGroup);
        public static readonly SettingDefinition PostDownloadAction = new SettingDefinition(8, 0, EntitySettingDescriptor.PatientGroup);

        /// <summary>
        /// Static initializers run in textual order, so this array must stay below the fields it
        /// lists; moved above them, it would hold nulls. A definition left out of it is never
        /// returned by the descriptor lookup.
        /// </summary>
        private static readonly SettingDefinition[] _all =
        {
            MinHoursPerDay, LeakDisplayed, UnitOfPressure, UnitOfTemperature, PatientStartOfDayHour, UseNHSNumber, EnableHistogramTable, PostDownloadAction
        };

        /// <summary>
        /// The definition alone, as a sequence.
        /// </summary>
        public static IEnumerable<SettingDefinition> OneAsMany(SettingDefinition definition)
        {
            return new[] { definition };
        }

        /// <summary>
        /// The definitions that have any of the descriptors.
        /// </summary>
        public static IEnumerable<SettingDefinition> GetDefinitionsWithAnyOfTheseDescriptors(IEnumerable<EntitySettingDescriptor> descriptors)
        {
            // The result is lazy, so the filter runs each time it is enumerated. A definition
            // matches when its Descriptors share at least one value with the argument. An empty
            // argument matches nothing.
            return _all.Where(d => d.Descriptors.Intersect(descriptors).Any());
        }
    }
}
