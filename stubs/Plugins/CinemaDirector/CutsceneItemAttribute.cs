// Stand-in for the Cinema Director plug-in: the attribute that files a timeline item under a category and label.
using System;

namespace CinemaDirector
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    public class CutsceneItemAttribute : Attribute
    {
        private readonly string m_Category;
        private readonly string m_Label;
        private readonly CutsceneItemGenre[] m_Genres;

        public CutsceneItemAttribute(string category, string label, params CutsceneItemGenre[] genres)
        {
            m_Category = category;
            m_Label = label;
            m_Genres = genres;
        }
    }
}
