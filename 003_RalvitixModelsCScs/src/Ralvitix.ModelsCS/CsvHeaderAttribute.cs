using System;

namespace Ralvitix.ModelsCS
{
    /// <summary>
    /// Spaltenname einer CSV-Datei für eine Eigenschaft (gelesen per Reflection in CsvTools / RealKauflandApi)
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public sealed class CsvHeaderAttribute : Attribute
    {
        public CsvHeaderAttribute(string spaltenName) { SpaltenName = spaltenName; }

        /// <summary>null/leer bedeutet: Eigenschaftsname verwenden</summary>
        public string SpaltenName { get; }
    }
}
