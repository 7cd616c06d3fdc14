/*
 * Adds a keyword filter template with two filters through FilterTempalteFeature and finds it in
 * GetAll. It then reads its filters back with GetEntity and compares their SQL scripts, updates
 * the template, reads it again and deletes it. The same template object is reused for the update
 * once it carries the key Add returned.
 */
using System.Collections.Generic;
using System.Linq;
using Ralnotro.Lannemex.Punchline.Entities;
using Ralnotro.Lannemex.Punchline.EntityQuery;
using Ralnotro.Normezo.Punchline.Feature;
using Ralnotro.Punchline.Tests.DataAccess;
using Ralnotro.Punchline.Tests.EntityProvider;
using Xunit;

namespace Ralnotro.Punchline.Tests.Feature
{
    /// <summary>
    /// Saved filter templates, as the filter panel saves, lists, applies and deletes them.
    /// </summary>
    public class FilterTempalteFeatureTests : IClassFixture<DatabaseDomain>
    {
        private readonly DatabaseDomain data;

        public FilterTempalteFeatureTests(DatabaseDomain data)
        {
            this.data = data;
        }

        [Fact]
        public void TemplateSavedListedLoadedUpdatedAndDeleted()
        {
            data.Run(TemplateRoundTrip);
        }

        private static void TemplateRoundTrip()
        {
            Account account = Store.Account("filters");
            var feature = new FilterTempalteFeature();
            var template = new FilterTempalteExtension
            {
                Name = "花",
                Description = "flowers under 3",
                BelongedAccountKey = account.Key,
                TargetEntityType = EntityType.Keyword,
                QueryFilters = new List<IFilter>
                {
                    new ContainsFilter { FieldName = "Keyword.Name", Value = "花" },
                    new LessThanFilter { FieldName = "Keyword.Price", Value = 3m }
                }
            };
            // Add returns the new key, and a positive value is what the later calls use to find
            // the row.
            int key = feature.Add(template);

            Assert.True(key > 0);
            FilterTempalteExtension listed = feature.GetAll().Single(p => p.Key == key);
            Assert.Equal(new object[] { "花", "flowers under 3", account.Key, EntityType.Keyword }, new object[] { listed.Name, listed.Description, listed.BelongedAccountKey, listed.TargetEntityType });
            List<IFilter> filters = feature.GetEntity(key).QueryFilters;
            // The filters come back from storage as objects whose ToScript drops the "Keyword."
            // prefix: the contains filter becomes a LIKE with '%' on both sides and '/' as its
            // escape character, and 3m prints as 3.
            Assert.Equal(new[] { "[Name] LIKE '%花%' ESCAPE '/'", "[Price] < 3" }, filters.Select(p => p.ToScript()));

            template.Key = key;
            template.Name = "花 2";
            // The update replaces the whole filter list, so afterwards only the single equality
            // filter remains.
            template.QueryFilters = new List<IFilter> { new EqualFilter { FieldName = "Keyword.Name", Value = "鲜花" } };
            feature.Update(template);
            FilterTempalteExtension updated = feature.GetEntity(key);
            Assert.Equal("花 2", updated.Name);
            Assert.Equal("[Name] = '鲜花'", updated.QueryFilters.Single().ToScript());

            feature.Delete(key);
            Assert.DoesNotContain(feature.GetAll(), p => p.Key == key);
        }
    }
}
