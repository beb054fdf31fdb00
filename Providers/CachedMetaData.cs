/*
 * Holds the type, title and page layout of an asset as plain get/set properties over private
 * fields, and turns itself into a JSON string through ToString. Only members marked DataMember are
 * written. Because no Name is given on any DataMember, each JSON key is the property name as
 * written.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;


namespace Providers
{
    /// <summary>
    /// DataContract makes the serializer write only members marked DataMember. Renaming any
    /// property here changes its JSON key and breaks readers that expect the old name.
    /// </summary>
    [DataContract]
    public class CachedMetaData
    {
        #region Assets
        string m_AssetType;
        [DataMember]
        public string AssetType
        {
            get { return m_AssetType; }
            set { m_AssetType= value; }
        }
        string m_AssetSubType;
        [DataMember]
        public string AssetSubType
        {
            get { return m_AssetSubType; }
            set { m_AssetSubType = value; }
        }
        string m_Title;
        [DataMember]
        public string Title
        {
            get { return m_Title; }
            set { m_Title = value; }
        }
        #endregion //Assets

        #region Document-Level Meta Data
        double m_CoreVersion;
        [DataMember]
        public double CoreVersion
        {
            get { return m_CoreVersion; }
            set { m_CoreVersion = value; }
        }
        int m_NumPages;
        [DataMember]
        public int NumPages
        {
            get { return m_NumPages; }
            set { m_NumPages= value; }
        }
        /// <summary>
        /// PageDimensions is stored separately from PageWidth and PageHeight. Nothing in this class
        /// keeps the string and the two numbers in agreement.
        /// </summary>
        string m_PageDimensions;
        [DataMember]
        public string PageDimensions
        {
            get { return m_PageDimensions; }
            set { m_PageDimensions = value; }
        }
        string m_PageSizeName;
        [DataMember]
        public string PageSizeName
        {
            get { return m_PageSizeName; }
            set { m_PageSizeName = value; }
        }
        int m_PageOrientation;
        [DataMember]
        public int PageOrientation
        {
            get { return m_PageOrientation; }
            set { m_PageOrientation = value; }
        }
        double m_PageWidth;
        [DataMember]
        public double PageWidth
        {
            get { return m_PageWidth; }
            set { m_PageWidth = value; }
        }
        double m_PageHeight;
        [DataMember]
        public double PageHeight
        {
            get { return m_PageHeight; }
            set { m_PageHeight = value; }
        }
        string m_Template_Sided;
        [DataMember]
        public string Template_Sided
        {
            get { return m_Template_Sided; }
            set { m_Template_Sided = value; }
        }
        string m_Template_Folds;
        [DataMember]
        public string Template_Folds
        {
            get { return m_Template_Folds; }
            set { m_Template_Folds = value; }
        }
        string m_Template_Industry;
        [DataMember]
        public string Template_Industry
        {
            get { return m_Template_Industry; }
            set { m_Template_Industry = value; }
        }
        string m_Template_Type;
        [DataMember]
        public string Template_Type
        {
            get { return m_Template_Type; }
            set { m_Template_Type = value; }
        }
        #endregion //Document-Level Meta Data

        /// <summary>
        /// Returns the full JSON text rather than a short label. String concatenation, formatting
        /// and debugger displays that call ToString will therefore show every serialized field.
        /// </summary>
        public override string ToString()
        {
            // A new serializer is built on every call, so ToString keeps no state between calls.
            DataContractJsonSerializer ser = new DataContractJsonSerializer(typeof(CachedMetaData));
            MemoryStream mem = new MemoryStream();
            ser.WriteObject(mem, this);
            // ToArray copies only the bytes written, not the stream's spare capacity, so the
            // decoded text has no trailing zero characters.
            string metaDataString = Encoding.UTF8.GetString(mem.ToArray());
            mem.Close();
            return metaDataString;
        }
    }
}
