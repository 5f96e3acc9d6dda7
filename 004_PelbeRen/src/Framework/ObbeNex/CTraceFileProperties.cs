using System;

namespace ObbeNex.Data
{
    /// <summary>
    /// The stored settings of the trace file (property set "TraceFile"), loaded on first use.
    /// </summary>
    public class CTraceFileProperties : CAppProperties
    {
        static readonly Lazy<CTraceFileProperties> s_Current = new Lazy<CTraceFileProperties>(() =>
        {
            var Prop = new CTraceFileProperties();
            Prop.LoadNow();
            return Prop;
        });
        public static CTraceFileProperties Current => s_Current.Value;

        CTraceFileProperties() : base("TraceFile")
        {
        }
    }
}
