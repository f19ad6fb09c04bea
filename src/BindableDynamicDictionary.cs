using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;

namespace NorteDor
{
    /// <summary>
    /// One row of the parsed-data grid and of the preview. Its members are read and written by
    /// name, through the indexer or through WPF bindings, and keep the order they were first set in.
    /// </summary>
    public class BindableDynamicDictionary : DynamicObject, INotifyPropertyChanged
    {
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>();
        private readonly List<string> _names = new List<string>();

        public event PropertyChangedEventHandler PropertyChanged;

        public BindableDynamicDictionary()
        {
        }

        public object this[string name]
        {
            get
            {
                object value;
                _values.TryGetValue(name, out value);
                return value;
            }
            set
            {
                if (!_values.ContainsKey(name))
                {
                    _names.Add(name);
                }
                _values[name] = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs(name));
                }
            }
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            return _values.TryGetValue(binder.Name, out result);
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            this[binder.Name] = value;
            return true;
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            return _names;
        }
    }
}
