/*
 * Holds nine boolean user settings, each paired with a _lock flag, and loads them from two XML
 * rows returned by kernel.GetGlobalSetting_XML. Load first reads the row requested with 0 and
 * copies every value and lock. It then reads the row requested with -1 and copies only the values
 * whose lock from the first row is false, so a locked setting keeps the first row's value.
 * GetValue and SetValue let callers reach any setting by its property name through reflection.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using NorriLix_Class = NorriLix.ArchiDMSNET_Class;

namespace NorriLix
{
    /// <summary>
    /// XmlSerializer maps the public read/write properties, so the stored XML carries all eighteen
    /// booleans; an element absent from the XML deserializes as false.
    /// </summary>
    public class UserSettings
    {
        public bool PreviewON { get; set; }
        public bool PreviewON_lock { get; set; }

        public bool checkContinueReservation { get; set; }
        public bool checkContinueReservation_lock { get; set; }

        public bool checkDelFile { get; set; }
        public bool checkDelFile_lock { get; set; }

        public bool NotDownloadDependant { get; set; }
        public bool NotDownloadDependant_lock { get; set; }

        public bool NotSaveReadOnly { get; set; }
        public bool NotSaveReadOnly_lock { get; set; }

        public bool RevisionAndVersionInName { get; set; }
        public bool RevisionAndVersionInName_lock { get; set; }

        public bool RevisionAndVersionInName_open { get; set; }
        public bool RevisionAndVersionInName_open_lock { get; set; }

        public bool ValmetraNameInCheckout { get; set; }
        public bool ValmetraNameInCheckout_lock { get; set; }

        public bool ValmetraNameInSave { get; set; }
        public bool ValmetraNameInSave_lock { get; set; }

        /// <summary>
        /// The order inside Load matters because the second row is filtered by the locks the first
        /// row just set. When the first row is empty, the locks keep what this instance held
        /// before, which is false for a new instance, and in that case the second row sets every
        /// value.
        /// </summary>
        public void Load()
        {
            string err = "";
            DataTable tab = null;

            NorriLix_Class.kernel.GetGlobalSetting_XML(ref err, ref tab, "UserSettings", 0);
            // Only the "xml" column of the first returned row is used; no rows means no XML, and
            // the block is skipped.
            string xml = tab.Rows.Count > 0 ? tab.Rows[0]["xml"].ToString() : "";

            if (xml != "")
            {
                // Deserializes into a separate instance and copies its fields, because
                // XmlSerializer creates a new object rather than filling this one.
                var _x = new XmlSerializer(this.GetType());
                TextReader reader = new StringReader(xml);
                var readeddata = (UserSettings)_x.Deserialize(reader);

                PreviewON = readeddata.PreviewON;
                PreviewON_lock = readeddata.PreviewON_lock;

                checkContinueReservation = readeddata.checkContinueReservation;
                checkContinueReservation_lock = readeddata.checkContinueReservation_lock;

                checkDelFile = readeddata.checkDelFile;
                checkDelFile_lock = readeddata.checkDelFile_lock;

                NotDownloadDependant = readeddata.NotDownloadDependant;
                NotDownloadDependant_lock = readeddata.NotDownloadDependant_lock;

                NotSaveReadOnly = readeddata.NotSaveReadOnly;
                NotSaveReadOnly_lock = readeddata.NotSaveReadOnly_lock;

                RevisionAndVersionInName = readeddata.RevisionAndVersionInName;
                RevisionAndVersionInName_lock = readeddata.RevisionAndVersionInName_lock;

                RevisionAndVersionInName_open = readeddata.RevisionAndVersionInName_open;
                RevisionAndVersionInName_open_lock = readeddata.RevisionAndVersionInName_open_lock;

                ValmetraNameInCheckout = readeddata.ValmetraNameInCheckout;
                ValmetraNameInCheckout_lock = readeddata.ValmetraNameInCheckout_lock;

                ValmetraNameInSave = readeddata.ValmetraNameInSave;
                ValmetraNameInSave_lock = readeddata.ValmetraNameInSave_lock;
            }

            err = "";
            tab = null;

            // The -1 row's own _lock values are ignored; only its settings are read.
            NorriLix_Class.kernel.GetGlobalSetting_XML(ref err, ref tab, "UserSettings", -1);
            xml = tab.Rows.Count > 0 ? tab.Rows[0]["xml"].ToString() : "";

            if (xml != "")
            {
                var _x = new XmlSerializer(this.GetType());
                TextReader reader = new StringReader(xml);
                var readeddata = (UserSettings)_x.Deserialize(reader);

                // For example, if the first row stored PreviewON true with PreviewON_lock true, a
                // false PreviewON in this row is not applied.
                if (!PreviewON_lock)
                {
                    PreviewON = readeddata.PreviewON;
                }

                if (!checkContinueReservation_lock)
                {
                    checkContinueReservation = readeddata.checkContinueReservation;
                }

                if (!checkDelFile_lock)
                {
                    checkDelFile = readeddata.checkDelFile;
                }

                if (!NotDownloadDependant_lock)
                {
                    NotDownloadDependant = readeddata.NotDownloadDependant;
                }

                if (!NotSaveReadOnly_lock)
                {
                    NotSaveReadOnly = readeddata.NotSaveReadOnly;
                }

                if (!RevisionAndVersionInName_lock)
                {
                    RevisionAndVersionInName = readeddata.RevisionAndVersionInName;
                }

                if (!RevisionAndVersionInName_open_lock)
                {
                    RevisionAndVersionInName_open = readeddata.RevisionAndVersionInName_open;
                }

                if (!ValmetraNameInCheckout_lock)
                {
                    ValmetraNameInCheckout = readeddata.ValmetraNameInCheckout;
                }

                if (!ValmetraNameInSave_lock)
                {
                    ValmetraNameInSave = readeddata.ValmetraNameInSave;
                }
            }
        }

        /// <summary>
        /// Names are matched exactly and case-sensitively against public properties, including the
        /// _lock ones; an unknown name returns false rather than throwing.
        /// </summary>
        public bool GetValue(string propertyName)
        {
            var prop = GetType().GetProperties().Where(x => x.Name == propertyName).FirstOrDefault();

            if (prop != null)
            {
                return Convert.ToBoolean(prop.GetValue(this, null));
            }

            return false;
        }

        /// <summary>
        /// An unknown name is silently ignored; a known name changes only this in-memory object,
        /// and nothing is written back here.
        /// </summary>
        public void SetValue(String propertyName, Boolean value)
        {
            var prop = GetType().GetProperties().Where(x => x.Name == propertyName).FirstOrDefault();

            if (prop != null)
            {
                prop.SetValue(this, value, null);
            }
        }
    }
}
