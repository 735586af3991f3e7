using System;
using System.Xml.Serialization;

namespace Barc.Objects
{
    public class Error
    {
        public enum ErrorType
        {
            None = 0,
            Undefined = 1,
            NoSendItem = 2,
            NoSendUser = 3,
            NoDeleteUsers = 4,
            NoDeleteItems = 5,
            NoReadRecord = 6,
            /// <summary>
            /// GetCountRecords and NoConnect have no case of their own, so they fall to the default
            /// text.
            /// </summary>
            GetCountRecords = 7,
            NoConnect = 8
        }

        ErrorType errorType;
        string text;
        int count;

        public static string GetErrorText(ErrorType e)
        {
            switch (e)
            {
                case ErrorType.Undefined:
                    return "Neznáma chyba.";
                case ErrorType.NoSendItem:
                    return "Nepodarilo sa exportovať položku.";
                case ErrorType.NoSendUser:
                    return "Nepodarilo sa exportovať užívateľa.";
                case ErrorType.NoDeleteUsers:
                    return "Nepodarilo sa vymazať užívateľov.";
                case ErrorType.NoDeleteItems:
                    return "Nepodarilo sa vymazať položky.";
                case ErrorType.NoReadRecord:
                    return "Nepodarilo sa importovať záznam.";
                case ErrorType.None:
                    return "";
                default:
                    return "Neznáma chyba.";
            }
        }

        public Error() { }

        public Error(ErrorType errorType)
        {
            this.errorType = errorType;
        }

        public Error(ErrorType errorType, string text)
        {
            this.errorType = errorType;
            this.text = text;
        }

        [XmlIgnore]
        [XmlAttribute]
        public ErrorType Type
        {
            get { return errorType; }
            set { errorType = value; }
        }

        [XmlAttribute]
        public int Code
        {
            // Code is the serialized form of the type, so setting it from XML also sets Type. A
            // number outside the enum still casts and then reads as "unknown error".
            get { return (int)errorType; }
            set { errorType = (ErrorType)value; }
        }

        [XmlText]
        public string Text
        {
            // Empty when the type is None, even if text was set. Otherwise the fixed message for
            // the type, then a space and the extra text if it isn't blank; e.g. NoSendItem with
            // "X" gives the item message followed by " X". A value that already starts with the
            // fixed message, as read back from XML, keeps only the extra text.
            get { if (Type == ErrorType.None) return ""; else return GetErrorText(errorType) + (text == null || text.Trim() == "" ? "" : " " + text); }
            set { string f = GetErrorText(errorType); text = f != "" && value != null && value.StartsWith(f) ? value.Substring(f.Length).TrimStart() : value; }
        }

        [XmlAttribute]
        public int Count
        {
            get { return count; }
            set { count = value; }
        }
    }
}
