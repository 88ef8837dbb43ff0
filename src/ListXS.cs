/*
 * Wraps a List<T> as an IList<T> whose indexer and Count are gated by a Permissions value, and
 * exposes change events along with public methods that raise them. No member of the class calls
 * those raisers itself, so callers raise the events around their own changes. All other list
 * members pass straight through to the inner list.
 */
using System;
using System.Collections.Generic;
using Tools;

namespace RENVEVIK
{
    internal class ListXS<T> : IList<T>, IReadOnlyList<T>, ICHangeNotifyingCollection
    {
        public event EventHandler ElementAdded;
        /// <summary>
        /// Each raiser wraps a non-null element in EventArgs_Object and otherwise sends
        /// EventArgs.Empty, then starts the handlers with BeginInvoke, so they run asynchronously
        /// and the raiser does not wait for them.
        /// </summary>
        public void OnElementAdded(T element)
        {
            EventArgs args = EventArgs.Empty;
            if (element != null)
                args = new EventArgs_Object(element);
            BeginInvokeEach(ElementAdded, this, args);
        }
        public event EventHandler ElementRemoved;
        public void OnElementRemoved(T element)
        {
            EventArgs args = EventArgs.Empty;
            if (element != null)
                args = new EventArgs_Object(element);
            BeginInvokeEach(ElementRemoved, this, args);
        }
        public event EventHandler ElementReplaced;
        public void OnElementReplaced(T element)
        {
            EventArgs args = EventArgs.Empty;
            if (element != null)
                args = new EventArgs_Object(element);
            BeginInvokeEach(ElementReplaced, this, args);
        }
        public event EventHandler BeforeChange;
        /// <summary>
        /// The old and new values are wrapped together when either one is non-null.
        /// </summary>
        public void OnBeforeChange(IChangeNotifying sender = null, object oldValue = null, object newValue = null)
        {
            EventArgs args = EventArgs.Empty;
            if (oldValue != null || newValue != null)
                args = new EventArgs_Object(oldValue, newValue);
            if (sender == null)
                sender = this;
            BeginInvokeEach(BeforeChange, sender, args);
        }
        public event EventHandler AfterChange;
        public void OnAfterChange(IChangeNotifying sender = null, object oldValue = null, object newValue = null)
        {
            EventArgs args = EventArgs.Empty;
            if (oldValue != null || newValue != null)
                args = new EventArgs_Object(oldValue, newValue);
            if (sender == null)
                sender = this;
            BeginInvokeEach(AfterChange, sender, args);
        }


        /// <summary>
        /// BeginInvoke takes a delegate with one target only, so each handler is started on its
        /// own.
        /// </summary>
        static void BeginInvokeEach(EventHandler handlers, object sender, EventArgs args)
        {
            if (handlers != null)
                foreach (EventHandler handler in handlers.GetInvocationList())
                    handler.BeginInvoke(sender, args, null, null);
        }

        /// <summary>
        /// Permissions starts at Remove; the indexer and Count check it again on every access.
        /// </summary>
        PermissionsEnum permissions = PermissionsEnum.Remove;


        List<T> collection = new List<T>();
        
        /// <summary>
        /// Reading an element works only while Permissions equals default(PermissionsEnum), the
        /// enum's zero value, and writing works only when it is exactly Replace; otherwise both
        /// throw InvalidOperationException.
        /// </summary>
        public T this[int index] { 
            get { 
                if (Permissions == default(PermissionsEnum))
                    return collection[index];
                else
                    throw new System.InvalidOperationException("View forbidden.");
            } 
            set {
                if (Permissions == PermissionsEnum.Replace)
                    collection[index] = value;
                else
                    throw new System.InvalidOperationException("Replace forbidden.");
            }
        }

        public int Count { 
            get { 
                if (Permissions == default(PermissionsEnum))
                    return collection.Count;
                else
                    throw new System.InvalidOperationException("View forbidden.");
            } 
        }

        public bool IsReadOnly
        {
            get {
                // Only Add, Remove and Replace count as writable and every other value reports
                // read-only; the setter always throws, so this state changes only through
                // Permissions.
                return !(Permissions == PermissionsEnum.Add || Permissions == PermissionsEnum.Remove || Permissions == PermissionsEnum.Replace);
            }
            set {
                throw new System.InvalidOperationException("Use Permissions to set read-only state.");
            }
        }

        public PermissionsEnum Permissions { 
            get {
                return permissions;
            } 
            set {
                permissions = value;
            }
        }

        /// <summary>
        /// This member and the ones below check no permission before changing or reading the inner
        /// list.
        /// </summary>
        public void Add(T item)
        {
            collection.Add(item);
        }
        
        public void Clear()
        {
            collection.Clear();
        }

        public bool Contains(T item)
        {
            return collection.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            collection.CopyTo(array, arrayIndex);
        }

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            return collection.GetEnumerator();
        }

        public int IndexOf(T item)
        {
            return collection.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            collection.Insert(index, item);
        }

        public bool Remove(T item)
        {
            return collection.Remove(item);
        }

        public void RemoveAt(int index)
        {
            collection.RemoveAt(index);
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
