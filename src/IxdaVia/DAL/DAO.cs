using System;
using System.Collections.Generic;
using Castle.ActiveRecord;
using NHibernate;

namespace IxdaVia.DAL
{
    #region DAO
    /// <summary>
    /// Generic data access for an ActiveRecord model. The where and order texts are the caller's
    /// HQL and go in as given; an empty text leaves its clause out.
    /// </summary>
    public class DAO<T> where T : ActiveRecordBase<T>
    {
        public static bool DAO_Add(T model)
        {
            model.Create();
            return true;
        }
        public static bool DAO_Delete(int id)
        {
            return ActiveRecordBase<T>.Execute(delegate(ISession session)
            {
                return session.CreateQuery("delete from " + typeof(T).Name + " where id = :id").SetInt32("id", id).ExecuteUpdate() > 0;
            });
        }
        /// <summary>
        /// False when no row has the model's id.
        /// </summary>
        public static bool DAO_Update(T model)
        {
            try
            {
                model.Update();
                return true;
            }
            catch (StaleStateException)
            {
                return false;
            }
        }
        public static T DAO_GetModelById(int id)
        {
            return ActiveRecordBase<T>.Execute(delegate(ISession session) { return session.Get<T>(id); });
        }
        public static int DAO_GetCount(string where)
        {
            return ActiveRecordBase<T>.Execute(delegate(ISession session)
            {
                return Convert.ToInt32(session.CreateQuery("select count(*) from " + typeof(T).Name + Clause(" where ", where)).UniqueResult());
            });
        }
        /// <summary>
        /// Rows beginNO (counted from 0) up to endNO, not included.
        /// </summary>
        public static IList<T> DAO_GetList(string where, string order, int beginNO, int endNO)
        {
            return ActiveRecordBase<T>.Execute(delegate(ISession session)
            {
                return session.CreateQuery("from " + typeof(T).Name + Clause(" where ", where) + Clause(" order by ", order))
                    .SetFirstResult(beginNO).SetMaxResults(endNO - beginNO).List<T>();
            });
        }
        /// <summary>
        /// currentPage is 1-based, as in PageUtils.GetPage's links: 0 or less gives the first page
        /// and a page past the end the last. resultPage is the zero-based index of the page
        /// returned, the ResultPage that PageUtils.GetPage takes.
        /// </summary>
        public static IList<T> DAO_GetListByPage(string where, string order, int pageSize, int currentPage, out int rowCount, out int resultPage)
        {
            rowCount = DAO_GetCount(where);
            int _pageCount = (rowCount + pageSize - 1) / pageSize;
            resultPage = Math.Max(0, Math.Min(currentPage, _pageCount) - 1);
            return DAO_GetList(where, order, resultPage * pageSize, (resultPage + 1) * pageSize);
        }
        private static string Clause(string keyword, string text)
        {
            return string.IsNullOrEmpty(text) ? string.Empty : keyword + text;
        }
    }
    #endregion
}
