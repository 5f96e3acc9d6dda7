using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObbeNex.Base;

namespace ObbeNex.XMLHelper
{
    /// <summary>
    /// One named piece of an XML document. ReadFrom gets the element that holds this piece's
    /// content; WriteTo gets the parent and adds this piece's own element to it. An empty name means
    /// the content sits directly in the parent. Names are compared case-insensitively.
    /// </summary>
    public abstract class XmlElementDataBase
    {
        public string m_XmlElementName;

        public XmlElementDataBase(string _Name)
        {
            m_XmlElementName = _Name ?? "";
        }

        public abstract CSuccessResult ReadFrom(int MainVersion, XElement Parent);

        /// <summary>
        /// Adds this piece's own element to Parent (none for an empty name) and writes its content
        /// into it; values write their element themselves.
        /// </summary>
        public virtual CSuccessResult WriteTo(int MainVersion, XElement Parent, bool bWriteAll)
        {
            XElement Own = Parent;
            if (m_XmlElementName.Length > 0)
            {
                Own = new XElement(m_XmlElementName);
                Parent.Add(Own);
            }
            return WriteContent(MainVersion, Own, bWriteAll);
        }

        internal static bool IsName(XElement e, string Name)
        {
            return string.Equals(e.Name.LocalName, Name, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>Set while CopyFromViaXml reads the copy (on this thread).</summary>
        [ThreadStatic]
        static bool m_bCopy;

        /// <summary>
        /// Finds this piece's element below Container and reads it; a missing element is read like
        /// an empty one (values go back to their default, lists become empty), but in a copy it
        /// leaves the piece as it is.
        /// </summary>
        internal virtual CSuccessResult ReadFromContainer(int MainVersion, XElement Container)
        {
            if (m_XmlElementName.Length == 0)
                return ReadFrom(MainVersion, Container);
            XElement e = Container.Elements().FirstOrDefault(x => IsName(x, m_XmlElementName));
            if (e == null && m_bCopy)
                return CSuccessResult.OK();
            return ReadFrom(MainVersion, e ?? new XElement(m_XmlElementName));
        }

        /// <summary>
        /// Writes this piece's content into Own (no element of its own). Classes that only define
        /// WriteTo get their element's content moved into Own.
        /// </summary>
        internal virtual CSuccessResult WriteContent(int MainVersion, XElement Own, bool bWriteAll)
        {
            XElement Tmp = new XElement("Tmp");
            CSuccessResult Res = WriteTo(MainVersion, Tmp, bWriteAll);
            foreach (XElement e in Tmp.Elements())
            {
                Own.Add(e.Attributes());
                Own.Add(e.Nodes());
            }
            return Res;
        }

        /// <summary>
        /// Copies the other piece by writing it to XML and reading that back, so exactly the
        /// registered data is carried over; what the other piece does not have (e.g. the booked
        /// quantity when a master item is copied over a booking) stays as it was.
        /// </summary>
        public CSuccessResult CopyFromViaXml(XmlElementDataBase Other, int Version = 1)
        {
            if (Other == this)
                return CSuccessResult.OK();
            XElement Tmp = new XElement("Copy");
            CSuccessResult Res = Other.WriteContent(Version, Tmp, true);
            if (!CSuccessResult.Success(Res))
                return Res;
            m_bCopy = true;
            Res = ReadFrom(Version, Tmp);
            m_bCopy = false;
            return Res;
        }
    }

    /// <summary>
    /// Data made of named children; subclasses register them with AddXmlElement in
    /// UpdateComponentsForLoadOrSave, which runs before every load and save.
    /// </summary>
    public abstract class XmlElementComplexData : XmlElementDataBase
    {
        readonly List<XmlElementDataBase> m_Components = new List<XmlElementDataBase>();

        public XmlElementComplexData(string _Name) : base(_Name)
        {
        }

        public virtual void AddXmlElement(XmlElementDataBase Data)
        {
            if (Data != null && Data != this && !m_Components.Contains(Data))
                m_Components.Add(Data);
        }

        protected abstract void UpdateComponentsForLoadOrSave(bool bSave, int Version);

        List<XmlElementDataBase> CollectComponents(bool bSave, int Version)
        {
            m_Components.Clear();
            UpdateComponentsForLoadOrSave(bSave, Version);
            return new List<XmlElementDataBase>(m_Components);
        }

        public override CSuccessResult ReadFrom(int MainVersion, XElement Parent)
        {
            foreach (XmlElementDataBase Item in CollectComponents(false, MainVersion))
            {
                CSuccessResult Res = Item.ReadFromContainer(MainVersion, Parent);
                if (!CSuccessResult.Success(Res))
                    return Res;
            }
            return CSuccessResult.OK();
        }

        internal override CSuccessResult WriteContent(int MainVersion, XElement Own, bool bWriteAll)
        {
            foreach (XmlElementDataBase Item in CollectComponents(true, MainVersion))
            {
                CSuccessResult Res = Item.WriteTo(MainVersion, Own, bWriteAll);
                if (!CSuccessResult.Success(Res))
                    return Res;
            }
            return CSuccessResult.OK();
        }
    }

    /// <summary>
    /// The document element of a file: holds the pieces registered with AddXmlElement and a
    /// version attribute, and reads/writes whole XML documents. It is complex data, so a piece can
    /// register its children directly on the root.
    /// </summary>
    public class XmlElementRoot : XmlElementComplexData
    {
        const string XMLAttr_Version = "Version";
        readonly string m_RootName;
        public int m_Version;
        readonly List<XmlElementDataBase> m_Components = new List<XmlElementDataBase>();

        public XmlElementRoot(string _RootName, int _Version = 1)
            : base(_RootName)
        {
            m_RootName = string.IsNullOrEmpty(_RootName) ? "data" : _RootName;
            m_Version = _Version;
        }

        public override void AddXmlElement(XmlElementDataBase Data)
        {
            if (Data != null && !m_Components.Contains(Data))
                m_Components.Add(Data);
        }

        /// <summary>The document registers the root's pieces (UpdateRootComponents).</summary>
        protected override void UpdateComponentsForLoadOrSave(bool bSave, int Version)
        {
        }

        /// <summary>
        /// The root element must carry the expected name; the file's version attribute is handed
        /// to every piece (missing: the root's version).
        /// </summary>
        CSuccessResult ReadFrom(XDocument Doc)
        {
            XElement Root = Doc.Root;
            if (Root == null || !XmlElementDataBase.IsName(Root, m_RootName))
                return CSuccessResult.Fehler("Unerwartetes Wurzelelement (erwartet: " + m_RootName + ")");
            XAttribute Attr = Root.Attribute(XMLAttr_Version);
            if (Attr != null && int.TryParse(Attr.Value, out int v))
                m_Version = v;
            foreach (XmlElementDataBase Item in m_Components.ToList())
            {
                CSuccessResult Res = Item.ReadFromContainer(m_Version, Root);
                if (!CSuccessResult.Success(Res))
                    return Res;
            }
            return CSuccessResult.OK();
        }

        CSuccessResult WriteTo(out XDocument Doc)
        {
            XElement Root = new XElement(m_RootName, new XAttribute(XMLAttr_Version, m_Version));
            Doc = new XDocument(new XDeclaration("1.0", "utf-8", null), Root);
            foreach (XmlElementDataBase Item in m_Components.ToList())
            {
                CSuccessResult Res = Item.WriteTo(m_Version, Root, true);
                if (!CSuccessResult.Success(Res))
                    return Res;
            }
            return CSuccessResult.OK();
        }

        public CSuccessResult ReadFrom(System.IO.Stream Stream)
        {
            XDocument Doc;
            try
            {
                Doc = XDocument.Load(Stream, LoadOptions.PreserveWhitespace);
            }
            catch (Exception ex)
            {
                return CSuccessResult.Fehler("XML-Datei nicht lesbar: " + ex.Message);
            }
            return ReadFrom(Doc);
        }

        public CSuccessResult WriteTo(System.IO.Stream Stream)
        {
            CSuccessResult Res = WriteTo(out XDocument Doc);
            if (CSuccessResult.Success(Res))
                Doc.Save(Stream);
            return Res;
        }
    }
}
