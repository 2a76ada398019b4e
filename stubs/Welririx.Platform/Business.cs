// Stand-in for the Welririx platform: components and the in-memory store that stands in for
// the Welririx database. Keys start at 2 (1 means "none", 0 "unset"); values are copied in
// and out, so two instances never share state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Welririx.Core.Data;

namespace Welririx.Core.Business
{
    public interface IReadOnlyComponent
    {
        Result Load();
    }

    public interface IComponent : IReadOnlyComponent
    {
        bool IsLoaded { get; }
        bool ProcessCollectionsRecursively { get; set; }
        Result LoadByKey();
        Result LoadByID();
        Result Load(DBOperativeCollection operatives);
        Result Add();
        Result Update();
        Result Delete();
        Result ValidateData();
        bool IsDirty();
        Result CopyFrom(IComponent source);
        Result Clear();

        /// <summary>The user the component works for.</summary>
        object UserInfo { get; }
    }

    public interface IComponentCollection : IComponent, IEnumerable
    {
        int Count { get; }
        bool AutoPage { get; set; }
        int MaxRecords { get; set; }
        IComponent NewChild();
        Result Add(IComponent child);

        /// <summary>Takes the items as they are for saved: none of them is dirty after.</summary>
        void SetClean();
    }

    public interface IComponentList
    {
        void Add(IComponent component, string id);
        void Add(string moniker, string id);
        IComponent GetByID(string id);
    }

    public class ComponentList : IComponentList
    {
        private readonly Dictionary<string, IComponent> _components = new Dictionary<string, IComponent>();

        public void Add(IComponent component, string id)
        {
            _components[id] = component;
        }

        public void Add(string moniker, string id)
        {
            _components[id] = Components.Create(moniker);
        }

        public IComponent GetByID(string id)
        {
            IComponent component;
            return _components.TryGetValue(id, out component) ? component : null;
        }

        internal IEnumerable<IComponent> All
        {
            get { return _components.Values; }
        }

        internal IEnumerable<KeyValuePair<string, IComponent>> Entries
        {
            get { return _components; }
        }
    }

    /// <summary>Creates components by moniker (the class's full name) or by interface.</summary>
    public static class Components
    {
        private static readonly Dictionary<string, Type> _monikers = new Dictionary<string, Type>
        {
            // The platform's event handlers are its formulas; no class may take the name EventHandler there.
            { "Welririx.Core.EventHandler", typeof(FormulaHandler) },
            // A failure definition's name is its field Failure, which its class can't share.
            { "Welririx.AssetManagement.Failure", typeof(Welririx.AssetManagement.FailureDefinition) }
        };

        public static Type Find(string fullName)
        {
            Type type;
            if (!_monikers.TryGetValue(fullName, out type))
            {
                type = AppDomain.CurrentDomain.GetAssemblies()
                    .Select(a => a.GetType(fullName, false))
                    .FirstOrDefault(t => t != null);
                _monikers[fullName] = type;
            }
            return type;
        }

        /// <summary>The component class of that simple name (the X of a grid gX).</summary>
        public static Type FindClass(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract);
        }

        public static IComponent Create(string moniker)
        {
            Type type = Find(moniker);
            if (type == null)
                throw new ArgumentException("No component is registered as " + moniker);
            return (IComponent)Activator.CreateInstance(type);
        }

        /// <summary>Creates the class that implements T.</summary>
        public static T Create<T>()
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes())
                .First(t => typeof(T).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface);
            return (T)Activator.CreateInstance(type);
        }
    }

    /// <summary>A stored reference to a child component: its class and key.</summary>
    internal sealed class ChildRef
    {
        public ChildRef(Type type, int key)
        {
            Type = type;
            Key = key;
        }

        public Type Type { get; private set; }
        public int Key { get; private set; }

        public override bool Equals(object other)
        {
            ChildRef that = other as ChildRef;
            return that != null && that.Type == Type && that.Key == Key;
        }

        public override int GetHashCode()
        {
            return Type.GetHashCode() ^ Key;
        }
    }

    /// <summary>The stand-in for the Welririx database: one table of records a component class.</summary>
    public static class Store
    {
        private static readonly Dictionary<Type, SortedDictionary<int, Dictionary<string, object>>> _tables =
            new Dictionary<Type, SortedDictionary<int, Dictionary<string, object>>>();
        private static readonly Dictionary<Type, int> _lastKeys = new Dictionary<Type, int>();

        /// <summary>Empties every table.</summary>
        public static void Clear()
        {
            _tables.Clear();
            _lastKeys.Clear();
        }

        internal static SortedDictionary<int, Dictionary<string, object>> Table(Type type)
        {
            SortedDictionary<int, Dictionary<string, object>> table;
            if (!_tables.TryGetValue(type, out table))
                _tables[type] = table = new SortedDictionary<int, Dictionary<string, object>>();
            return table;
        }

        internal static int NextKey(Type type)
        {
            int last;
            _lastKeys.TryGetValue(type, out last);
            _lastKeys[type] = last = Math.Max(last + 1, 2);
            return last;
        }

        internal static void Put(Type type, int key, Dictionary<string, object> record)
        {
            Table(type)[key] = record;
            int last;
            _lastKeys.TryGetValue(type, out last);
            _lastKeys[type] = Math.Max(last, key);
        }

        internal static Dictionary<string, object> Get(Type type, int key)
        {
            Dictionary<string, object> record;
            return Table(type).TryGetValue(key, out record) ? new Dictionary<string, object>(record) : null;
        }

        /// <summary>Stores a platform record under its own key.</summary>
        public static void Insert(IComponent record)
        {
            Component component = (Component)record;
            Put(component.GetType(), component.ComponentKey, component.Write());
        }

        internal static void Remove(Type type, int key)
        {
            Table(type).Remove(key);
        }

        /// <summary>Whether a stored record other than those of the ignored classes refers to this one.</summary>
        internal static bool IsReferenced(Type type, int key, ICollection<Type> ignored)
        {
            ChildRef reference = new ChildRef(type, key);
            return _tables.Where(t => !ignored.Contains(t.Key))
                .Any(t => t.Value.Values.Any(r => r.Values.Contains(reference)));
        }
    }

    /// <summary>
    /// The platform's component: its public settable properties are its fields, a property of a
    /// component type is a child stored by key, a property of a collection type is a child
    /// collection that loads with it and is saved with it when ProcessCollectionsRecursively is set.
    /// </summary>
    public abstract class Component : IComponent
    {
        private const int MaxChildDepth = 3;
        private Dictionary<string, object> _clean;
        private int _readKey;

        /// <summary>The name of the key property: the class name followed by "Key".</summary>
        protected virtual string KeyName
        {
            get { return GetType().Name + "Key"; }
        }

        /// <summary>The property LoadByID finds a record by.</summary>
        protected virtual string IDName
        {
            get { return "Name"; }
        }

        internal string ID
        {
            get { return IDName; }
        }

        internal string KeyField
        {
            get { return KeyName; }
        }

        public int ComponentKey
        {
            get { return (int)GetType().GetProperty(KeyName).GetValue(this, null); }
            set { GetType().GetProperty(KeyName).SetValue(this, value, null); }
        }

        public bool IsLoaded { get; private set; }

        public bool ProcessCollectionsRecursively { get; set; }

        public virtual object UserInfo
        {
            get { return null; }
        }

        private IEnumerable<PropertyInfo> Properties
        {
            get
            {
                return GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && p.DeclaringType != typeof(Component));
            }
        }

        internal IEnumerable<ComponentCollectionBase> Collections
        {
            get
            {
                return Properties.Where(p => typeof(IComponentCollection).IsAssignableFrom(p.PropertyType))
                    .Select(p => { ComponentCollectionBase c = (ComponentCollectionBase)p.GetValue(this, null); c.Name = p.Name; return c; });
            }
        }

        /// <summary>The child components, by property name.</summary>
        internal IEnumerable<KeyValuePair<string, Component>> Children
        {
            get
            {
                return Properties.Where(p => typeof(Component).IsAssignableFrom(p.PropertyType) || (p.PropertyType.IsInterface
                        && typeof(IComponent).IsAssignableFrom(p.PropertyType) && !typeof(IComponentCollection).IsAssignableFrom(p.PropertyType)))
                    .Select(p => new KeyValuePair<string, Component>(p.Name, p.GetValue(this, null) as Component))
                    .Where(c => c.Value != null);
            }
        }

        private IEnumerable<ComponentCollectionBase> OwnedCollections
        {
            get { return Collections.Where(c => c.Owned); }
        }

        private static bool IsValue(Type type)
        {
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(DateTime) || type == typeof(decimal);
        }

        /// <summary>The record of this component: its values, and its children by key.</summary>
        internal Dictionary<string, object> Write()
        {
            Dictionary<string, object> record = new Dictionary<string, object>();
            foreach (PropertyInfo property in Properties)
            {
                if (IsValue(property.PropertyType) && property.CanWrite)
                    record[property.Name] = property.GetValue(this, null);
                else if (typeof(IComponent).IsAssignableFrom(property.PropertyType)
                         && !typeof(IComponentCollection).IsAssignableFrom(property.PropertyType))
                {
                    Component child = property.GetValue(this, null) as Component;
                    if (child != null)
                        record[property.Name] = new ChildRef(child.GetType(), child.ComponentKey);
                }
            }
            return record;
        }

        /// <summary>Takes the values of a record; children load to a small depth, collections only at the top.</summary>
        internal void Read(Dictionary<string, object> record, int depth)
        {
            foreach (PropertyInfo property in Properties)
            {
                object value;
                if (!record.TryGetValue(property.Name, out value))
                    continue;
                if (IsValue(property.PropertyType))
                    property.SetValue(this, value, null);
                else
                {
                    Component child = property.GetValue(this, null) as Component;
                    if (child == null)
                        continue;
                    ChildRef reference = value as ChildRef;
                    Dictionary<string, object> childRecord = reference == null ? null : Store.Get(child.GetType(), reference.Key);
                    // A child read before, now referring to no record, holds nothing but its key.
                    if (childRecord == null && child.IsLoaded)
                        child.Clear();
                    if (childRecord == null || depth >= MaxChildDepth)
                        child.ComponentKey = reference.Key;
                    else
                        child.Read(childRecord, depth + 1);
                }
            }
            if (depth == 0)
                foreach (ComponentCollectionBase collection in Collections)
                    collection.LoadItems(1);
            IsLoaded = true;
            _readKey = ComponentKey;
            _clean = Write();
        }

        /// <summary>A child that holds only a new key loads its stored record when it is read.</summary>
        protected T Loaded<T>(T child) where T : class
        {
            Component component = child as Component;
            if (component != null && component.ComponentKey > 1 && component._readKey != component.ComponentKey)
            {
                Dictionary<string, object> record = Store.Get(component.GetType(), component.ComponentKey);
                if (record != null)
                    component.Read(record, 1);
            }
            return child;
        }

        public virtual Result Load()
        {
            return LoadByKey();
        }

        public virtual Result LoadByKey()
        {
            Dictionary<string, object> record = Store.Get(GetType(), ComponentKey);
            if (record == null)
                return Result.NoDataFound;
            Read(record, 0);
            return Result.Success;
        }

        /// <summary>Loads the stored record whose ID (its Name) is this component's.</summary>
        public virtual Result LoadByID()
        {
            object name = GetType().GetProperty(IDName).GetValue(this, null);
            KeyValuePair<int, Dictionary<string, object>> found = Store.Table(GetType())
                .FirstOrDefault(r => Equals(r.Value[IDName], name));
            if (found.Value == null)
                return Result.NoDataFound;
            Read(Store.Get(GetType(), found.Key), 0);
            return Result.Success;
        }

        /// <summary>Loads the first stored record that every operative matches.</summary>
        public virtual Result Load(DBOperativeCollection operatives)
        {
            foreach (int key in Store.Table(GetType()).Keys.ToList())
            {
                Component candidate = (Component)Activator.CreateInstance(GetType());
                candidate.Read(Store.Get(GetType(), key), 1);
                if (operatives.All(o => o.Matches(candidate)))
                {
                    Read(Store.Get(GetType(), key), 0);
                    return Result.Success;
                }
            }
            return Result.NoDataFound;
        }

        public virtual Result Add()
        {
            ComponentKey = Store.NextKey(GetType());
            return Save();
        }

        /// <summary>Saves the record; refused (6011) when it changed since this component read it.</summary>
        public virtual Result Update()
        {
            Dictionary<string, object> stored = Store.Get(GetType(), ComponentKey);
            if (stored == null)
                return Result.NoDataFound;
            if (_clean != null && stored.Any(v => !Equals(v.Value, _clean[v.Key])))
                return Result.Failure(Result.RecordChangedCode, "RecordChanged");
            return Save();
        }

        private Result Save()
        {
            Store.Put(GetType(), ComponentKey, Write());
            Result result = Result.Success;
            if (ProcessCollectionsRecursively)
                foreach (ComponentCollectionBase collection in OwnedCollections)
                    result += collection.Update();
            IsLoaded = true;
            _clean = Write();
            return result;
        }

        /// <summary>Deletes the record and its child collections; refused (6012) while another record refers to it.</summary>
        public virtual Result Delete()
        {
            List<Type> owned = OwnedCollections.Select(c => c.ItemType).ToList();
            if (Store.IsReferenced(GetType(), ComponentKey, owned))
                return Result.Failure(Result.InUseCode, GetType().Name + " " + ComponentKey + " is in use");
            Result result = Result.Success;
            foreach (ComponentCollectionBase collection in OwnedCollections)
                result += collection.Delete();
            Store.Remove(GetType(), ComponentKey);
            IsLoaded = false;
            return result;
        }

        /// <summary>Checks it against its data definition: its ID field, where it has one, is required and no other stored record's.</summary>
        public virtual Result ValidateData()
        {
            PropertyInfo id = GetType().GetProperty(IDName);
            if (id == null)
                return Result.Success;
            object value = id.GetValue(this, null);
            if (string.IsNullOrWhiteSpace(Convert.ToString(value)))
                return Result.Failure(0, IDName + " is required");
            if (Store.Table(GetType()).Any(r => r.Key != ComponentKey && Equals(r.Value[IDName], value)))
                return Result.Failure(0, IDName + " " + value + " is already used");
            return Result.Success;
        }

        public virtual bool IsDirty()
        {
            Dictionary<string, object> now = Write();
            return _clean == null || now.Count != _clean.Count || now.Any(v => !Equals(v.Value, _clean[v.Key]))
                   || OwnedCollections.Any(c => c.IsDirty());
        }

        /// <summary>Whether it holds nothing but a key: no value of its own was set or read.</summary>
        private bool IsKeyOnly
        {
            get
            {
                Dictionary<string, object> blank = ((Component)Activator.CreateInstance(GetType())).Write();
                return !IsLoaded && Write().All(f => f.Key == KeyName || Equals(f.Value, blank[f.Key]));
            }
        }

        internal void SetClean()
        {
            _clean = Write();
        }

        /// <summary>
        /// Takes the values of another (one that holds only a key gives those of its stored record);
        /// a loaded component stays loaded, its changes to be saved.
        /// </summary>
        public virtual Result CopyFrom(IComponent source)
        {
            Component other = (Component)source;
            Dictionary<string, object> clean = IsLoaded ? _clean : null;
            Read((other.IsKeyOnly ? Store.Get(other.GetType(), other.ComponentKey) : null) ?? other.Write(), 1);
            _clean = clean ?? _clean;
            return Result.Success;
        }

        public virtual Result Clear()
        {
            Read(((Component)Activator.CreateInstance(GetType())).Write(), 1);
            IsLoaded = false;
            return Result.Success;
        }

        /// <summary>Shown as text, a component shows its ID (its name), as the platform's do.</summary>
        public override string ToString()
        {
            PropertyInfo id = GetType().GetProperty(IDName);
            return id == null ? base.ToString() : Convert.ToString(id.GetValue(this, null));
        }
    }

    /// <summary>What the host needs of any collection, whatever its item class.</summary>
    public abstract class ComponentCollectionBase : IComponentCollection
    {
        public abstract Type ItemType { get; }
        internal bool Owned { get; set; }

        /// <summary>The name of the owner's property that holds it.</summary>
        internal string Name { get; set; }

        /// <summary>The items' property that refers to the owner, if any.</summary>
        internal abstract string OwnerProperty { get; }

        /// <summary>Whether it holds stored records of its own, not the children of an owner.</summary>
        internal abstract bool IsTopLevel { get; }

        /// <summary>Queries the store again as it was last loaded.</summary>
        internal abstract void Reload();
        internal abstract void LoadItems(int depth, DBOperativeCollection operatives = null);

        /// <summary>Takes out the items of those keys; stored ones are deleted when it is saved.</summary>
        internal abstract void Remove(ICollection keys);
        public abstract int Count { get; }
        public abstract IComponent NewChild();
        public abstract Result Add(IComponent child);
        public abstract IEnumerator GetEnumerator();
        public abstract Result Load();
        public abstract Result Load(DBOperativeCollection operatives);
        public abstract Result Update();
        public abstract Result Delete();
        public abstract Result Clear();
        public abstract bool IsDirty();
        public abstract void SetClean();
        public bool AutoPage { get; set; }
        public int MaxRecords { get; set; }
        public bool IsLoaded { get; protected set; }
        public bool ProcessCollectionsRecursively { get; set; }

        public object UserInfo
        {
            get { return null; }
        }

        public virtual Result LoadByKey()
        {
            return Load();
        }

        public virtual Result LoadByID()
        {
            return Load();
        }

        Result IComponent.Add()
        {
            return Update();
        }

        public virtual Result ValidateData()
        {
            return Result.Success;
        }

        public virtual Result CopyFrom(IComponent source)
        {
            Clear();
            foreach (Component item in (IEnumerable)source)
                ((Component)NewChild()).CopyFrom(item);
            return Result.Success;
        }
    }

    /// <summary>
    /// The stored records of class T; a child collection holds those whose owner property
    /// refers to its owner.
    /// </summary>
    public class ComponentCollection<T> : ComponentCollectionBase where T : Component, new()
    {
        private readonly Component _owner;
        private readonly string _ownerProperty;
        private readonly List<T> _items = new List<T>();
        private readonly List<T> _removed = new List<T>();
        private DBOperativeCollection _operatives;
        private Comparison<T> _order;

        public ComponentCollection()
        {
        }

        /// <summary>The records whose owner property refers to the owner; owned ones are saved and deleted with it.</summary>
        public ComponentCollection(Component owner, string ownerProperty, bool owned = true)
        {
            _owner = owner;
            _ownerProperty = ownerProperty;
            Owned = owned;
        }

        public override Type ItemType
        {
            get { return typeof(T); }
        }

        internal override bool IsTopLevel
        {
            get { return _owner == null; }
        }

        internal override string OwnerProperty
        {
            get { return _ownerProperty; }
        }

        internal override void Reload()
        {
            LoadItems(_owner == null ? 0 : 1, _operatives);
        }

        public override int Count
        {
            get
            {
                EnsureLoaded();
                return _items.Count;
            }
        }

        /// <summary>The records of an owner that was stored but not loaded load when first asked for.</summary>
        private void EnsureLoaded()
        {
            if (!IsLoaded && _owner != null && _owner.ComponentKey > 0)
                Reload();
        }

        private Component OwnerOf(T item)
        {
            return (Component)typeof(T).GetProperty(_ownerProperty).GetValue(item, null);
        }

        internal override void LoadItems(int depth, DBOperativeCollection operatives = null)
        {
            _items.Clear();
            _removed.Clear();
            ChildRef owner = _owner == null ? null : new ChildRef(_owner.GetType(), _owner.ComponentKey);
            foreach (KeyValuePair<int, Dictionary<string, object>> record in Store.Table(typeof(T)).ToList())
            {
                if (owner != null && !owner.Equals(record.Value[_ownerProperty]))
                    continue;
                T item = new T();
                item.Read(Store.Get(typeof(T), record.Key), depth);
                if (operatives == null || operatives.All(o => o.Matches(item)))
                    _items.Add(item);
            }
            if (_order != null)
                _items.Sort(_order);
            IsLoaded = true;
        }

        public override Result Load()
        {
            _operatives = null;
            Reload();
            return Result.Success;
        }

        /// <summary>Loads the records that every operative matches.</summary>
        public override Result Load(DBOperativeCollection operatives)
        {
            _operatives = operatives;
            Reload();
            return Result.Success;
        }

        /// <summary>A new item, added to the collection.</summary>
        public override IComponent NewChild()
        {
            EnsureLoaded();
            T item = new T();
            if (_owner != null)
                OwnerOf(item).ComponentKey = _owner.ComponentKey;
            _items.Add(item);
            return item;
        }

        public override Result Add(IComponent child)
        {
            EnsureLoaded();
            _items.Add((T)child);
            return Result.Success;
        }

        internal override void Remove(ICollection keys)
        {
            EnsureLoaded();
            foreach (T item in _items.Where(i => keys.Cast<object>().Contains(i.ComponentKey)).ToList())
            {
                _items.Remove(item);
                if (item.IsLoaded)
                    _removed.Add(item);
            }
        }

        /// <summary>Saves the items: new ones are added, the others updated, removed ones deleted.</summary>
        public override Result Update()
        {
            Result result = Result.Success;
            foreach (T item in _removed.Where(i => i.ComponentKey > 1))
                result += item.Delete();
            _removed.Clear();
            foreach (T item in _items)
            {
                if (_owner != null)
                    OwnerOf(item).ComponentKey = _owner.ComponentKey;
                item.ProcessCollectionsRecursively = ProcessCollectionsRecursively;
                result += item.IsLoaded ? item.Update() : item.Add();
            }
            IsLoaded = true;
            return result;
        }

        public override Result Delete()
        {
            Result result = Result.Success;
            foreach (T item in _items.Where(i => i.ComponentKey > 1))
                result += item.Delete();
            _items.Clear();
            return result;
        }

        public override Result Clear()
        {
            EnsureLoaded();
            _removed.AddRange(_items);
            _items.Clear();
            IsLoaded = true;
            return Result.Success;
        }

        public override bool IsDirty()
        {
            return _removed.Count > 0 || _items.Any(i => i.IsDirty());
        }

        /// <summary>The order the items load in, from now on.</summary>
        protected void OrderBy(Func<T, IComparable> key, bool ascending)
        {
            _order = (a, b) => (ascending ? 1 : -1) * key(a).CompareTo(key(b));
        }

        public override void SetClean()
        {
            EnsureLoaded();
            _removed.Clear();
            _items.ForEach(i => i.SetClean());
        }

        public override IEnumerator GetEnumerator()
        {
            EnsureLoaded();
            return _items.ToList().GetEnumerator();
        }
    }
}
