/*
 * Works on in-memory entities with no database. It covers a keyword's IEditableObject snapshot
 * cycle, Restore copying an ad group's data while its own error list stays, and the URL repair
 * methods adding a protocol.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ralnotro.Lannemex.Punchline.Entities;
using Xunit;

namespace Ralnotro.Punchline.Tests.Entities
{
    /// <summary>
    /// What uploads and the edit views rest on: BeginEdit/CancelEdit, change notifications,
    /// IChangeInfo, EntityRepairCenter's URL repairs.
    /// </summary>
    public class EntityChangeTrackingTests
    {
        [Fact]
        public void CancelEditPutsBackWhatBeginEditSaw()
        {
            var keyword = new Keyword { Name = "旧", Price = 1m, Status = KeywordStatus.Enabled };
            IEditableObject editable = keyword;

            editable.BeginEdit();
            keyword.Name = "新";
            keyword.Price = null;
            keyword.IsEnabled = false;
            editable.BeginEdit();   // a second BeginEdit keeps the first snapshot
            // The cancel has to undo all three changes made after the first BeginEdit: the name,
            // the price set to null and IsEnabled.
            editable.CancelEdit();

            Assert.Equal("旧", keyword.Name);
            Assert.Equal(1m, keyword.Price);
            Assert.Equal(KeywordStatus.Enabled, keyword.Status);

            editable.BeginEdit();
            keyword.Name = "新";
            editable.EndEdit();
            editable.CancelEdit();  // nothing to cancel after EndEdit
            Assert.Equal("新", keyword.Name);
        }

        [Fact]
        public void RestoreCopiesDataButNotErrors()
        {
            var server = new AdGroup { Key = 3, Name = "服务器", Price = 2m, NegativeKeywords = "a" };
            var local = new AdGroup { Name = "本地" };
            // The error is added before Restore, and HasError is still true afterwards, so Restore
            // does not touch the error list.
            local.Errors.Add(new Ralnotro.Lannemex.Punchline.Enviroment.ErrorDetail());

            local.Restore(server);

            // Key 3 is copied along with the data, so the local object takes the server row's
            // identity.
            Assert.Equal(3, local.Key);
            Assert.Equal("服务器", local.Name);
            Assert.Equal(2m, local.Price);
            // The negative keyword text "a" reads back as a one-item list, so the parsed view
            // follows the restored text.
            Assert.Equal(new List<string> { "a" }, local.NegativeKeywordsInfo);
            Assert.True(local.HasError);
        }

        [Fact]
        public void RepairsAddTheDefaultProtocolWhereItIsMissing()
        {
            var keyword = new Keyword { DestinationUrl = "www.a.com" };
            var ad = new Ad { DestinationUrl = "https://a.com/x", DisplayUrl = "a.com" };

            keyword.RepairDestinationUrl();
            ad.RepairDestinationUrl();
            ad.RepairDisplayUrl();

            Assert.Equal("http://www.a.com", keyword.DestinationUrl);
            Assert.Equal("https://a.com/x", ad.DestinationUrl);
            Assert.Equal("http://a.com", ad.DisplayUrl);

            // Text that is itself the start of a protocol is left alone.
            keyword.DestinationUrl = "http";
            keyword.RepairDestinationUrl();
            Assert.Equal("http", keyword.DestinationUrl);
        }
    }
}
