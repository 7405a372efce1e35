/*
 * Exposes add, delete, update, fetch-by-id, count and list operations for DalriDor_Info_New
 * records through the static generic DAO for that type. The class holds no state, so instances are
 * interchangeable and calls need no set order.
 */
using System.Collections.Generic;
using EVVENIA.Model;
using IxdaVia.DAL;

namespace IxdaVia.BLL
{
    #region NewBLL
    /// <summary>
    /// NewBLL
    /// </summary>
    public class NewBLL
    {
        /// <summary>
        /// Every method forwards to the generic DAO for DalriDor_Info_New and returns its result
        /// unchanged, so no checks or rules are applied here.
        /// </summary>
        public bool Add(DalriDor_Info_New model)
        {
            return DAO<DalriDor_Info_New>.DAO_Add(model);
        }
        public bool Delete(int id)
        {
            return DAO<DalriDor_Info_New>.DAO_Delete(id);
        }
        public bool Update(DalriDor_Info_New model)
        {
            return DAO<DalriDor_Info_New>.DAO_Update(model);
        }
        public DalriDor_Info_New GetModelById(int id)
        {
            return DAO<DalriDor_Info_New>.DAO_GetModelById(id);
        }
        /// <summary>
        /// The where text goes to the DAO as given, so its format is whatever the DAO accepts.
        /// </summary>
        public int GetCount(string where)
        {
            return DAO<DalriDor_Info_New>.DAO_GetCount(where);
        }
        public IList<DalriDor_Info_New> GetList(string where, string order, int beginNO, int endNO)
        {
            return DAO<DalriDor_Info_New>.DAO_GetList(where, order, beginNO, endNO);
        }
        /// <summary>
        /// rowCount and resultPage are set only by the DAO's out arguments and reach the caller as
        /// the DAO left them.
        /// </summary>
        public IList<DalriDor_Info_New> GetListPage(string where, string order, int pageSize, int currentPage, out int rowCount, out int resultPage)
        {
            return DAO<DalriDor_Info_New>.DAO_GetListByPage(where, order, pageSize, currentPage, out rowCount, out resultPage);
        }
    }
    #endregion
}
