/*
 * Carries an event's name and argument Hashtable from triggers to handlers. It also converts to
 * and from a Hashtable keyed "name" and "args".
 */
using System.Collections;

namespace HeadMaster.Event
{
    public class EventInfo
    {
        public string _name;
        public Hashtable _args;

        public EventInfo()
        {
            _name = string.Empty;
            _args = new Hashtable();
        }

        public void Reset()
        {
            // Only the arguments are cleared. _name keeps its value until a caller assigns a new
            // one.
            _args.Clear();
        }

        public void Init( Hashtable table )
        {
            if( table == null )
            {
                return;
            }
            _name = !table.ContainsKey( "name" ) ? _name : table["name"].ToString();
            if( table.ContainsKey( "args" ) )
            {
                // The as-cast sets _args to null when the "args" entry is not a Hashtable. Pack
                // later stores this same table by reference, not a copy.
                _args = table["args"] as Hashtable;
            }
        }

        public Hashtable Pack()
        {
            Hashtable ht = new Hashtable();
            ht["name"] = _name;
            ht["args"] = _args;
            return ht;
        }
    }
}
