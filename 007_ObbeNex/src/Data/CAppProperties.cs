using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using ObbeNex.AcrIOReplacement;

namespace ObbeNex.Data
{
    /// <summary>
    /// A named set of app settings, stored as "XINI/AppProperties_{name}.xml" in the app data
    /// folder: one element per property key holding its value as text.
    /// </summary>
    public class CAppProperties
    {
        readonly string m_Name;
        internal readonly List<CAppPropertyBase> m_Properties = new List<CAppPropertyBase>();

        public CAppProperties(string _Name)
        {
            m_Name = _Name;
        }

        MFFSFile GetFile()
        {
            return MFFSFileSystem.Current.AppData.CreateSubdirectory("XINI").CreateFile("AppProperties_" + m_Name + ".xml");
        }

        /// <summary>
        /// Reads the stored values; keys that are not stored get their defaults (the values they had
        /// before the first load), so a later load also drops changes that were never saved.
        /// </summary>
        public virtual void LoadNow()
        {
            MFFSFile File = GetFile();
            XElement Root = null;
            if (File.Exists)
            {
                try
                {
                    using (var Stream = File.OpenRead())
                        Root = XElement.Load(Stream);
                }
                catch (Exception)
                {
                    // A broken file is ignored: the defaults stay and the next save replaces it.
                }
            }
            lock (m_Properties)
            {
                foreach (CAppPropertyBase Prop in m_Properties)
                {
                    Prop.m_Default = Prop.m_Default ?? Prop.GetValueAsString();
                    XElement e = Root?.Elements("P").FirstOrDefault(x => (string)x.Attribute("K") == Prop.m_Key);
                    Prop.SetValueFromString(e != null ? e.Value : Prop.m_Default);
                }
            }
        }

        public void SaveNow()
        {
            var Root = new XElement("AppProperties");
            lock (m_Properties)
            {
                foreach (CAppPropertyBase Prop in m_Properties)
                    Root.Add(new XElement("P", new XAttribute("K", Prop.m_Key), Prop.GetValueAsString()));
                using (var Stream = GetFile().OpenWrite())
                    Root.Save(Stream);
            }
        }

        public Task SaveAsync()
        {
            return Task.Run(SaveNow);
        }
    }

    /// <summary>One stored setting of a CAppProperties set, identified by its key.</summary>
    public abstract class CAppPropertyBase
    {
        internal readonly string m_Key;
        internal string m_Default;

        /// <summary>Parent null: a fixed value that is not stored.</summary>
        protected CAppPropertyBase(CAppProperties Parent, string Key)
        {
            m_Key = Key;
            if (Parent == null)
                return;
            lock (Parent.m_Properties)
                Parent.m_Properties.Add(this);
        }

        public abstract string GetValueAsString();
        public abstract void SetValueFromString(string Value);
    }

    public class CAppPropertyInteger : CAppPropertyBase
    {
        public int m_Value;

        public CAppPropertyInteger(CAppProperties Parent, string Key, int Default) : base(Parent, Key)
        {
            m_Value = Default;
        }

        public override string GetValueAsString()
        {
            return m_Value.ToString(CultureInfo.InvariantCulture);
        }

        public override void SetValueFromString(string Value)
        {
            if (int.TryParse(Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int v))
                m_Value = v;
        }
    }

    public class CAppPropertyString : CAppPropertyBase
    {
        public string m_Value;

        public CAppPropertyString(CAppProperties Parent, string Key, string Default) : base(Parent, Key)
        {
            m_Value = Default;
        }

        public override string GetValueAsString()
        {
            return m_Value ?? "";
        }

        public override void SetValueFromString(string Value)
        {
            m_Value = Value;
        }
    }

    public class CAppPropertyBool : CAppPropertyBase
    {
        public bool m_Value;

        public CAppPropertyBool(CAppProperties Parent, string Key, bool Default) : base(Parent, Key)
        {
            m_Value = Default;
        }

        public override string GetValueAsString()
        {
            return m_Value ? "1" : "0";
        }

        public override void SetValueFromString(string Value)
        {
            m_Value = Value == "1";
        }
    }

    /// <summary>A list of strings, stored one per line.</summary>
    public class CAppPropertyStringList : CAppPropertyBase
    {
        public IList<string> m_Value;

        public CAppPropertyStringList(CAppProperties Parent, string Key, IList<string> Default) : base(Parent, Key)
        {
            m_Value = Default ?? new List<string>();
        }

        public override string GetValueAsString()
        {
            return string.Join("\n", m_Value);
        }

        public override void SetValueFromString(string Value)
        {
            m_Value = string.IsNullOrEmpty(Value) ? new List<string>() : Value.Split('\n').ToList();
        }
    }
}
