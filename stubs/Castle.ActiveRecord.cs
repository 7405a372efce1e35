// Stand-in for Castle ActiveRecord, which NuGet does not serve. It holds only what
// EVVENIA.Model.DalriDor_Info_New and IxdaVia.DAL.DAO<T> use, and hands the real work to
// NHibernate: each [ActiveRecord] class is mapped from its attributes, and the connection is read
// from the hibernate-configuration section of the application's config file.
using System;
using System.Reflection;
using System.Security;
using System.Text;
using NHibernate;
using NHibernate.Cfg;

namespace Castle.ActiveRecord
{
    /// <summary>
    /// How the key is made; the name is NHibernate's generator class, in lower case.
    /// </summary>
    public enum PrimaryKeyType
    {
        Identity
    }

    /// <summary>
    /// How the key is reached, as NHibernate's accessor of that name: Property reads and sets it
    /// through the property, ReadOnly only reads it, so a key made or loaded is never set.
    /// </summary>
    public enum PropertyAccess
    {
        Property,
        ReadOnly
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActiveRecordAttribute : Attribute
    {
        public ActiveRecordAttribute(string table)
        {
            Table = table;
        }
        public string Table { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute
    {
        public PrimaryKeyAttribute(PrimaryKeyType generator, string column)
        {
            Generator = generator;
            Column = column;
        }
        public PrimaryKeyType Generator { get; private set; }
        public string Column { get; private set; }
        public PropertyAccess Access { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PropertyAttribute : Attribute
    {
        public PropertyAttribute(string column)
        {
            Column = column;
        }
        public string Column { get; private set; }
    }

    /// <summary>
    /// Holds the one session factory, built on first use for every [ActiveRecord] class of the
    /// model's assembly.
    /// </summary>
    public abstract class ActiveRecordBase
    {
        private static ISessionFactory _factory;
        private static readonly object _lock = new object();

        protected static ISession OpenSession(Assembly models)
        {
            lock (_lock)
            {
                if (_factory == null)
                {
                    Configuration cfg = new Configuration().Configure();
                    foreach (Type type in models.GetTypes())
                    {
                        ActiveRecordAttribute record = (ActiveRecordAttribute)Attribute.GetCustomAttribute(type, typeof(ActiveRecordAttribute));
                        if (record != null)
                        {
                            cfg.AddXmlString(Mapping(type, record.Table));
                        }
                    }
                    _factory = cfg.BuildSessionFactory();
                }
            }
            return _factory.OpenSession();
        }

        /// <summary>
        /// An hbm mapping: the key first, then each [Property] with its column. The class is not
        /// lazy, since its properties are not virtual.
        /// </summary>
        private static string Mapping(Type type, string table)
        {
            StringBuilder key = new StringBuilder();
            StringBuilder properties = new StringBuilder();
            foreach (PropertyInfo property in type.GetProperties())
            {
                PrimaryKeyAttribute id = (PrimaryKeyAttribute)Attribute.GetCustomAttribute(property, typeof(PrimaryKeyAttribute));
                PropertyAttribute column = (PropertyAttribute)Attribute.GetCustomAttribute(property, typeof(PropertyAttribute));
                if (id != null)
                {
                    key.AppendFormat("<id name=\"{0}\" column=\"{1}\" access=\"{2}\"><generator class=\"{3}\"/></id>", property.Name, SecurityElement.Escape(id.Column), id.Access.ToString().ToLowerInvariant(), id.Generator.ToString().ToLowerInvariant());
                }
                else if (column != null)
                {
                    properties.AppendFormat("<property name=\"{0}\" column=\"{1}\"/>", property.Name, SecurityElement.Escape(column.Column));
                }
            }
            return string.Format("<hibernate-mapping xmlns=\"urn:nhibernate-mapping-2.2\"><class name=\"{0}\" table=\"{1}\" lazy=\"false\">{2}{3}</class></hibernate-mapping>",
                SecurityElement.Escape(type.FullName + ", " + type.Assembly.GetName().Name), SecurityElement.Escape(table), key, properties);
        }
    }

    public abstract class ActiveRecordBase<T> : ActiveRecordBase where T : class
    {
        /// <summary>
        /// Inserts this record; an identity key is then set on it.
        /// </summary>
        public virtual void Create()
        {
            Execute(delegate(ISession session) { session.Save(this); return this; });
        }

        /// <summary>
        /// Writes this record; NHibernate throws StaleStateException when no row has its key.
        /// </summary>
        public virtual void Update()
        {
            Execute(delegate(ISession session) { session.Update(this); return this; });
        }

        /// <summary>
        /// Runs call in a session of its own, flushed before it closes.
        /// </summary>
        public static TResult Execute<TResult>(Func<ISession, TResult> call)
        {
            using (ISession session = OpenSession(typeof(T).Assembly))
            {
                TResult result = call(session);
                session.Flush();
                return result;
            }
        }
    }
}
