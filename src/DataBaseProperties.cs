/*
 * Builds an OLE DB connection string for an Access or Excel file from a path, a file type, a
 * security level and optional user credentials. getConnectionString joins the provider, data
 * source, security and extended-property parts, each either empty or ending in a semicolon. Every
 * part is computed from the current fields on each call, so setter changes show up in the next
 * string, but a connection already built from an earlier string is not updated.
 */
using System;
using System.Data.OleDb;

namespace SellaVia.DataBase
{
    public class DataBaseProperties
    {
        private DataBaseTypes type;
        private DataBaseSecurityLevel securityInfo;
        private string dataSource;
        /// <summary>
        /// Stays null unless the four-argument constructor is used; the password part then becomes
        /// empty.
        /// </summary>
        private UserInfo userinfo = null;

        /// <summary>
        /// Defaults to STANDARD, so ACCESS gets the admin user and ACCESS2007 gets Persist Security
        /// Info=False.
        /// </summary>
        internal DataBaseProperties(string dataSource, DataBaseTypes type)
        {
            this.dataSource = dataSource;
            this.type = type;
            this.securityInfo = DataBaseSecurityLevel.STANDARD;
        }

        internal DataBaseProperties(string dataSource, DataBaseTypes type, DataBaseSecurityLevel securityInfo)
        {
            this.dataSource = dataSource;
            this.type = type;
            this.securityInfo = securityInfo;
        }

        internal DataBaseProperties(string dataSource, DataBaseTypes type, DataBaseSecurityLevel securityInfo, UserInfo userinfo)
        {
            this.dataSource = dataSource;
            this.type = type;
            this.securityInfo = securityInfo;
            this.userinfo = userinfo;
        }

        public DataBaseTypes Type
        {
            get { return type; }
            set { type = value; }
        }

        public String DataSource
        {
            get { return dataSource; }
            set { dataSource = value; }
        }

        public DataBaseSecurityLevel SecurityInfo
        {
            get { return securityInfo; }
            set { securityInfo = value; }
        }

        /// <summary>
        /// ACCESS and EXCEL share one provider; an unknown type yields an empty string, leaving the
        /// connection string without any provider part.
        /// </summary>
        private string getProvider()
        {
            string provider = "Provider=";
            switch (type)
            {
                case DataBaseTypes.ACCESS2007:
                    {
                        provider += "Microsoft.ACE.OLEDB.12.0;";
                        break;
                    }
                case DataBaseTypes.ACCESS:
                    {
                        provider += "Microsoft.Jet.OLEDB.4.0;";
                        break;
                    }
                case DataBaseTypes.EXCEL:
                    {
                        provider += "Microsoft.Jet.OLEDB.4.0;";
                        break;
                    }
                default:
                    {
                        //Option not known
                        return "";
                    }
            }
            return provider;
        }

        /// <summary>
        /// The path is inserted unquoted, then closed with a semicolon.
        /// </summary>
        private string getDataSource()
        {
            string dataSource = "Data Source=";
            dataSource += this.dataSource + ";";
            return dataSource;
        }

        /// <summary>
        /// Only EXCEL adds the quoted extended properties; every other type adds nothing.
        /// </summary>
        private string getExtendedProperties()
        {
            switch (type)
            {
                case DataBaseTypes.EXCEL:
                    return "Extended Properties=\"Excel 8.0;HDR=Yes;IMEX=1\";";
                default:
                    return "";
            }
        }

        /// <summary>
        /// EXCEL and unknown types get no security part. ACCESS sends the password only for TRUST,
        /// ACCESS2007 for any level but STANDARD; with no UserInfo the password is left empty,
        /// giving Jet OLEDB:Database Password=;.
        /// </summary>
        private string getSecurityInfo()
        {
            switch (type)
            {
                case DataBaseTypes.ACCESS2007:
                    switch (securityInfo)
                    {
                        case DataBaseSecurityLevel.STANDARD:
                            return "Persist Security Info=False;";
                        default:
                            return "Jet OLEDB:Database Password=" + (userinfo == null ? "" : userinfo.Password) + ";";
                    }
                case DataBaseTypes.ACCESS:
                    switch (securityInfo)
                    {
                        case DataBaseSecurityLevel.STANDARD:
                            return "User Id=admin;Password=;";
                        case DataBaseSecurityLevel.TRUST:
                            return "Jet OLEDB:Database Password=" + (userinfo == null ? "" : userinfo.Password) + ";";
                        default:
                            return "";
                    }
                default:
                    return "";
            }
        }

        /// <summary>
        /// Example: DataSource "a.mdb", type ACCESS, level STANDARD gives
        /// Provider=Microsoft.Jet.OLEDB.4.0;Data Source=a.mdb;User Id=admin;Password=; with no
        /// extended part.
        /// </summary>
        internal String getConnectionString()
        {
            return getProvider() + getDataSource() + getSecurityInfo() + getExtendedProperties();
        }
    }
}
