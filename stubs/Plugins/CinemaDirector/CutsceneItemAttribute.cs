// Stand-in for CinemaDirector's CutsceneItemAttribute: names an item's category, label and the
// kinds of track it goes on.
using System;

namespace CinemaDirector
{
    [AttributeUsage(AttributeTargets.Class)]
    public class CutsceneItemAttribute : Attribute
    {
        private string category;
        private string label;
        private CutsceneItemGenre[] genres;

        public CutsceneItemAttribute(string category, string label, params CutsceneItemGenre[] genres)
        {
            this.category = category;
            this.label = label;
            this.genres = genres;
        }
    }
}
