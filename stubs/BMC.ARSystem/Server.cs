// Stand-in for BMC's BMC.ARSystem.dll (the AR System .NET API) and the AR server behind it, with the
// members that NRemedy calls: forms and entries live in memory, shared by every Server of the process
// that is logged in to the same server name. A real deployment references BMC's assembly instead.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace BMC.ARSystem
{
    public class Server
    {
        public enum SetEntryByQuery_NoMatchOption
        {
            Create
        }

        public enum SetEntryByQuery_MultiMatchOption
        {
            AllMatchingEntries
        }

        private class Form
        {
            public IDictionary<uint, string> Fields;
            public List<Dictionary<uint, object>> Entries = new List<Dictionary<uint, object>>();

            public string Add(IDictionary<uint, object> values)
            {
                var entry = new Dictionary<uint, object>(values);
                var id = (Entries.Count + 1).ToString("D15");
                entry[1] = id;
                Entries.Add(entry);
                return id;
            }
        }

        // 'Field Name'="text" or 'Field Name'=number, followed by AND or the end
        private static readonly Regex Term = new Regex("\\G\\s*'([^']+)'\\s*=\\s*(?:\"([^\"]*)\"|(-?\\d+))\\s*(?:AND|$)");
        private static readonly Dictionary<string, Dictionary<string, Form>> servers = new Dictionary<string, Dictionary<string, Form>>();

        private string _server;
        private List<Action> _bulk;

        /// <summary>
        /// The AR administrator's part: defines a form with its fields (id, name) on an AR server
        /// </summary>
        public static void DefineForm(string server, string formName, IDictionary<uint, string> fields)
        {
            lock (servers)
            {
                if (!servers.ContainsKey(server))
                    servers[server] = new Dictionary<string, Form>();
                servers[server][formName] = new Form { Fields = fields };
            }
        }

        public void Login(string server, string user, string password, string authentication)
        {
            // This stub records only the server name and ignores user, password and
            // authentication, so any login succeeds; the real Login authenticates with the AR
            // server and fails on rejected credentials.
            _server = server;
        }

        public void Logout()
        {
            _server = null;
        }

        public string CreateEntry(string formName, IDictionary<uint, object> values)
        {
            var form = GetForm(formName, values.Keys);
            string id = null;
            Apply(() => id = form.Add(values));
            return id;
        }

        public IList<IDictionary<uint, object>> GetListEntry(string formName, string qualification)
        {
            var form = GetForm(formName, new uint[0]);
            var match = Match(form, qualification);
            lock (servers)
                return form.Entries.Where(match).Select(e => (IDictionary<uint, object>)new Dictionary<uint, object>(e)).ToList();
        }

        public void SetEntryByQuery(string formName, string qualification, IDictionary<uint, object> values,
            SetEntryByQuery_NoMatchOption noMatchOption, SetEntryByQuery_MultiMatchOption multiMatchOption)
        {
            var form = GetForm(formName, values.Keys);
            var match = Match(form, qualification);
            Apply(() =>
            {
                var entries = form.Entries.Where(match).ToList();
                if (entries.Count == 0 && noMatchOption == SetEntryByQuery_NoMatchOption.Create)
                    form.Add(values);
                foreach (var entry in entries)
                    foreach (var value in values)
                        entry[value.Key] = value.Value;
            });
        }

        public void BeginBulkEntryTransaction()
        {
            _bulk = new List<Action>();
        }

        public void SendBulkEntryTransaction()
        {
            var actions = _bulk;
            _bulk = null;
            if (actions != null)
                lock (servers)
                    actions.ForEach(a => a());
        }

        public void CancelBulkEntryTransaction()
        {
            _bulk = null;
        }

        private void Apply(Action action)
        {
            if (_bulk != null)
                _bulk.Add(action);
            else
                lock (servers)
                    action();
        }

        private Form GetForm(string formName, IEnumerable<uint> fieldIds)
        {
            Dictionary<string, Form> forms;
            Form form;
            lock (servers)
                if (!servers.TryGetValue(_server, out forms) || !forms.TryGetValue(formName, out form))
                    throw new InvalidOperationException("Form does not exist on server " + _server + ": " + formName);
            foreach (var id in fieldIds)
                if (!form.Fields.ContainsKey(id))
                    throw new InvalidOperationException("Field does not exist on form " + formName + ": " + id);
            return form;
        }

        /// <summary>
        /// The AR server's qualifications also allow OR, NOT and comparison operators. This stub
        /// accepts only 'Field Name'="text" or 'Field Name'=number terms joined by AND, compares
        /// them as invariant-culture text, and throws InvalidOperationException for anything else.
        /// </summary>
        private static Func<Dictionary<uint, object>, bool> Match(Form form, string qualification)
        {
            var terms = new List<KeyValuePair<uint, string>>();
            var position = 0;
            do
            {
                var m = Term.Match(qualification, position);
                if (!m.Success)
                    throw new InvalidOperationException("Syntax error in qualification: " + qualification);
                var field = form.Fields.Where(f => f.Value == m.Groups[1].Value).ToList();
                if (field.Count == 0)
                    throw new InvalidOperationException("Field does not exist on form: " + m.Groups[1].Value);
                terms.Add(new KeyValuePair<uint, string>(field[0].Key, m.Groups[3].Success ? m.Groups[3].Value : m.Groups[2].Value));
                position = m.Index + m.Length;
            } while (position < qualification.Length);
            return entry => terms.All(t =>
            {
                object value;
                return entry.TryGetValue(t.Key, out value) && Convert.ToString(value, CultureInfo.InvariantCulture) == t.Value;
            });
        }
    }
}
