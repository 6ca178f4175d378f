/*
 * Abstract base that opens a MySQL connection as soon as a subclass is constructed, using the
 * server, schema, user and password passed to the constructor, and hands it to subclasses through
 * the protected _connection property. IsConnected turns true only when Open leaves the connection
 * in the Open state; if Open throws, the exception leaves the constructor and no object is
 * created. The finalizer closes the connection if one was made.
 */
using MySqlConnector;
using System.Data;

namespace Ralvitix.DataCS.Timas
{
    public abstract class TIMAS
    {
        protected MySqlConnection _connection { get; set; }
        public bool IsConnected { get; set; } = false;

        private readonly string _server = string.Empty;
        private readonly string _schema = string.Empty;
        private readonly string _user = string.Empty;
        private readonly string _passwort = string.Empty;

        public TIMAS(string server, string schema, string user, string passwort)
        {
            _server = server;
            _schema = schema;
            _user = user;
            _passwort = passwort;

            InnerConnect();
        }

        private void InnerConnect()
        {
            // A connection is built only while none exists, so an existing one is kept rather than
            // replaced.
            if (_connection == null)
            {
                var builder = new MySqlConnectionStringBuilder
                {
                    Server = _server,
                    Database = _schema,
                    UserID = _user,
                    Password = _passwort
                };

                _connection = new MySqlConnection(builder.ConnectionString);

                _connection.Open();

                if (_connection.State == ConnectionState.Open)
                {
                    IsConnected = true;
                }
            }
        }

        ~TIMAS()
        {
            _connection?.Close();
        }
    }
}
