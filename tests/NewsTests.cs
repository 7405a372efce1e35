/*
 * Tests NewBLL against the database. NewsRows gives each test instance a unique Info_Type and adds
 * numbered rows under it. Its Dispose, which xUnit calls after each test, deletes the rows of that
 * type that it lists. NewsTests checks add, read, update and delete of one record, then counting,
 * listing, and how GetListPage pages and clamps page indexes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EVVENIA.Model;
using IxdaVia.BLL;
using Xunit;

namespace IxdaVia.Tests
{
    /// <summary>
    /// News rows marked with a type of their own, so that each test finds only its rows; they are
    /// deleted after it.
    /// </summary>
    public abstract class NewsRows : IDisposable
    {
        protected readonly NewBLL _bll = new NewBLL();
        /// <summary>
        /// xUnit builds a new instance for each test, so Where matches only the rows of the running
        /// test.
        /// </summary>
        protected readonly string _type = "test-" + Guid.NewGuid().ToString("N");

        protected string Where
        {
            // _type is made of a prefix and Guid hex digits, so pasting it into the SQL text adds
            // no quote.
            get { return "Info_Type = '" + _type + "'"; }
        }

        /// <summary>
        /// Rows N1 to Nn, in that order of Info_Order and of id.
        /// </summary>
        protected void AddRows(int count)
        {
            for (int i = 1; i <= count; i++)
            {
                // Info_Order equals the number in the title, so ordering by Info_Order gives N1 to
                // Nn.
                Assert.True(_bll.Add(new DalriDor_Info_New { Info_Type = _type, Info_Title = "N" + i, Info_Order = i }));
            }
        }

        protected static string[] Titles(IList<DalriDor_Info_New> rows)
        {
            return rows.Select(row => row.Info_Title).ToArray();
        }

        public void Dispose()
        {
            // Lists rows from 0 up to 100 of this test's type, enough for the few rows these tests
            // add.
            foreach (DalriDor_Info_New row in _bll.GetList(Where, "", 0, 100))
            {
                _bll.Delete(row.Info_ID);
            }
        }
    }

    public class NewsTests : NewsRows
    {
        [Fact]
        public void RecordIsAddedReadUpdatedAndDeleted()
        {
            // The 20,000-character body and the explicit time check that long text and the date
            // come back unchanged.
            DalriDor_Info_New model = new DalriDor_Info_New { Info_Type = _type, Info_Title = "First", Info_Content = new string('x', 20000), Info_CreateTime = new DateTime(2024, 3, 1, 8, 30, 0) };
            Assert.True(_bll.Add(model));
            // Add writes the new id back into the model it was given.
            Assert.True(model.Info_ID > 0);

            DalriDor_Info_New read = _bll.GetModelById(model.Info_ID);
            Assert.Equal("First", read.Info_Title);
            Assert.Equal(20000, read.Info_Content.Length);
            Assert.Equal(new DateTime(2024, 3, 1, 8, 30, 0), read.Info_CreateTime);
            Assert.Null(read.Info_Hits);

            read.Info_Title = "Second";
            read.Info_Hits = 3;
            Assert.True(_bll.Update(read));
            Assert.Equal("Second", _bll.GetModelById(model.Info_ID).Info_Title);
            Assert.Equal(3, _bll.GetModelById(model.Info_ID).Info_Hits);

            Assert.True(_bll.Delete(model.Info_ID));
            Assert.Null(_bll.GetModelById(model.Info_ID));
            // A second delete and an update of the deleted row both report false instead of
            // throwing.
            Assert.False(_bll.Delete(model.Info_ID));
            Assert.False(_bll.Update(read));
        }

        [Fact]
        public void RecordsAreCountedListedAndPaged()
        {
            AddRows(7);
            Assert.Equal(7, _bll.GetCount(Where));
            // Of the descending list N7 to N1, the range 1 to 4 skips N7 and stops before N3,
            // giving three rows.
            Assert.Equal(new[] { "N6", "N5", "N4" }, Titles(_bll.GetList(Where, "Info_Order desc", 1, 4)));

            int rowCount, resultPage;
            // Page size 3 at zero-based page 1 gives rows 4 to 6. rowCount is the number of
            // matching rows, and resultPage is the page used.
            IList<DalriDor_Info_New> page = _bll.GetListPage(Where, "Info_Order", 3, 2, out rowCount, out resultPage);
            Assert.Equal(new[] { "N4", "N5", "N6" }, Titles(page));
            Assert.Equal(7, rowCount);
            Assert.Equal(1, resultPage);
        }

        [Fact]
        public void PagingKeepsToTheFirstAndLastPage()
        {
            AddRows(6);
            int rowCount, resultPage;
            // Page index 0 is the first page.
            Assert.Equal(new[] { "N1", "N2", "N3" }, Titles(_bll.GetListPage(Where, "Info_Order", 3, 0, out rowCount, out resultPage)));
            Assert.Equal(0, resultPage);
            // 6 rows fill two pages of 3 exactly, so the last page is the second, not an empty third.
            Assert.Equal(new[] { "N4", "N5", "N6" }, Titles(_bll.GetListPage(Where, "Info_Order", 3, 9, out rowCount, out resultPage)));
            // resultPage reports the page actually used, 1, not the 9 that was asked for.
            Assert.Equal(1, resultPage);
            Assert.Equal(6, rowCount);
        }

        [Fact]
        public void EmptyWhereAndOrderLeaveTheirClausesOut()
        {
            AddRows(2);
            // The table may hold rows from elsewhere, so the counts are compared with the
            // unfiltered total rather than with 2.
            int all = _bll.GetCount("");
            Assert.True(all >= 2);
            int rowCount, resultPage;
            // A page size equal to the total puts every row on page 0. Page 1 is past the end, is
            // clamped back, and still returns every row.
            Assert.Equal(all, _bll.GetListPage("", "", all, 1, out rowCount, out resultPage).Count);
            Assert.Equal(all, rowCount);
            // An end of all + 1 lies past the last row, and every row is returned.
            Assert.Equal(all, _bll.GetList("", "", 0, all + 1).Count);
        }
    }
}
