/*
 * Defines named groups of runs for showing grouped stats. Each group reports its tag, score type,
 * title, the runs it contains and a label for each run. CategoryRunGroup lists the missions of one
 * category; _1438RunGroup merges the missions of several categories into one time-scored list in
 * stage-select order. Runs are produced lazily by LINQ, so each call enumerates the category
 * missions again.
 */
using System.Collections.Generic;
using System.Linq;
using PMod.Category;
using PMod.Score;

namespace PMod.Stats
{
    abstract class RunGroup
    {
        public abstract RUN_GROUP_TAG Tag();
        public abstract SCORE_TAG ScoreTag();
        public abstract string GroupTitle();
        public abstract IEnumerable<RunID> Runs();
        public abstract string RunTitle(RunID runId);
    }

    class CategoryRunGroup : RunGroup
    {
        private RUN_GROUP_TAG tag;
        private CATEGORY_TAG category;

        public CategoryRunGroup(RUN_GROUP_TAG tag, CATEGORY_TAG category) {
            this.tag = tag;
            this.category = category;
        }

        public override RUN_GROUP_TAG Tag() {
            return tag;
        }

        public override SCORE_TAG ScoreTag() {
            return CategoryHelper.GetCategoryScoreTag(category);
        }

        public override string GroupTitle() {
            return PModStrings.GetLocalCategoryBaseName(category);
        }

        /// <summary>
        /// The category field is copied into a local that the lambda captures. Each mission becomes
        /// a RunID paired with this one category, in the order GetCategoryMissions returns.
        /// </summary>
        public override IEnumerable<RunID> Runs() {
            var cur = this.category;
            return CategoryHelper.GetCategoryMissions(cur)
              .Select(
                mission => new RunID {
                    mission = mission,
                    category = cur
                });
        }

        /// <summary>
        /// Only the mission name is shown, because every run in the group has the same category.
        /// </summary>
        public override string RunTitle(RunID runId) {
            return PModStrings.GetLocalMissionName(runId.mission);
        }
    }

    class _1438RunGroup : RunGroup
    {
        private RUN_GROUP_TAG tag;
        IEnumerable<CATEGORY_TAG> categories;
        private string groupTitle;

        public _1438RunGroup(
            RUN_GROUP_TAG tag,
            IEnumerable<CATEGORY_TAG> categories,
            string groupTitle) {

            this.tag = tag;
            this.categories = categories;
            this.groupTitle = groupTitle;
        }

        public override RUN_GROUP_TAG Tag() {
            return tag;
        }

        /// <summary>
        /// Fixed to time no matter which categories are supplied.
        /// </summary>
        public override SCORE_TAG ScoreTag() {
            return SCORE_TAG.TIME;
        }

        public override string GroupTitle() {
            return groupTitle;
        }

        // Orders by level index in stage select.
        public override IEnumerable<RunID> Runs() {
            // Missions from every category are flattened first. OrderBy is stable, so runs with
            // the same mission index keep the order of the categories list.
            return categories
              .SelectMany(
                category => {
                    return CategoryHelper.GetCategoryMissions(category)
                      .Select(cur => new RunID {
                          mission = cur,
                          category = category
                      });
                })
              .OrderBy(runId => PModUtil.SaneMissionIndex(runId.mission));
        }

        /// <summary>
        /// Runs come from different categories, so each run's own category supplies its abbreviated
        /// mission name.
        /// </summary>
        public override string RunTitle(RunID runId) {
            var c = CategoryHelper.GetCategoryInstance(runId.category);
            string res = c.GetAbbrevName(runId.mission);
            return res;
        }
    }
}
