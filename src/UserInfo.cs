/*
 * Holds a user name and a password; DataBaseProperties uses only the password, writing it into the
 * connection string for password-protected levels.
 */
namespace SellaVia.DataBase
{
    public class UserInfo
    {
        private string name;
        private string password;

        public UserInfo(string name, string password)
        {
            this.name = name;
            this.password = password;
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }
    }//Ende class

}
