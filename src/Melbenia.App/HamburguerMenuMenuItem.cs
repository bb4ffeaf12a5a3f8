/*
 * Mutable data holder for one menu entry: an integer id, three strings and a Type, with no logic.
 */
using System;

namespace Melbenia.App
{
    public class HamburguerMenuMenuItem
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string IconText { get; set; }
        public string BadgeNumber { get; set; }
        public Type TargetType { get; set; }
    }
}
