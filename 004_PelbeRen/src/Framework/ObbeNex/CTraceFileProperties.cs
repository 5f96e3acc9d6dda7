using System;

namespace ObbeNex.Data
{
    /// <summary>
    /// The stored settings of the trace file (property set "TraceFile"), loaded on first use.
    /// </summary>
    public class CTraceFileProperties : CAppProperties
    {
        static readonly Lazy<CTraceFileProperties> _Current = new Lazy<CTraceFileProperties>(() =>
        {
            var Prop = new CTraceFileProperties();
            Prop.LoadNow();
            return Prop;
        });
        public static CTraceFileProperties Current => _Current.Value;

        CTraceFileProperties() : base("TraceFile")
        {
        }
    }
}
