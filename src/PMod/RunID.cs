using System;
using PMod.Category;
using PMod.Score;

namespace PMod
{
    /// <summary>
    /// A run: a mission played in a category. A value (equal when both parts are), so it serves as
    /// a dictionary key; public fields and a parameterless constructor for the XML save.
    /// </summary>
    public class RunID
    {
        public DefineEnum.GAMEINFO_MIS mission;
        public CATEGORY_TAG category;

        public RunID() { }

        public RunID(DefineEnum.GAMEINFO_MIS mission, CATEGORY_TAG category)
        {
            this.mission = mission;
            this.category = category;
        }

        /// <summary>
        /// The run whose stats this run's are kept under: the category's stat alias, if any.
        /// </summary>
        public RunID StatsId()
        {
            var aliased = CategoryHelper.GetAliasedStatCategory(category);
            return aliased.HasValue ? new RunID(mission, aliased.Value) : new RunID(mission, category);
        }

        public SCORE_TAG GetScoreTag()
        {
            return CategoryHelper.GetCategoryScoreTag(category);
        }

        /// <summary>
        /// The legacy text save's stage and category numbers; rows without a category are Any%.
        /// </summary>
        public static RunID FromStrings(string stage)
        {
            return FromStrings(stage, ((int)CATEGORY_TAG.ANY).ToString());
        }

        public static RunID FromStrings(string stage, string category)
        {
            return new RunID((DefineEnum.GAMEINFO_MIS)int.Parse(stage), (CATEGORY_TAG)int.Parse(category));
        }

        /// <summary>
        /// The id line of a splits block: mission and category numbers, tab-separated.
        /// </summary>
        public string ToSplitsLine()
        {
            return $"{(int)mission}\t{(int)category}";
        }

        /// <summary>
        /// Null when the line is not an id line.
        /// </summary>
        public static RunID FromSplitsLine(string line)
        {
            var fields = line.Split('\t');
            int mission, category;
            if (fields.Length != 2 || !int.TryParse(fields[0], out mission) || !int.TryParse(fields[1], out category))
            {
                return null;
            }
            return new RunID((DefineEnum.GAMEINFO_MIS)mission, (CATEGORY_TAG)category);
        }

        public override bool Equals(object obj)
        {
            var other = obj as RunID;
            return other != null && other.mission == mission && other.category == category;
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(mission, category);
        }

        public override string ToString()
        {
            return $"{mission}/{category}";
        }
    }
}
