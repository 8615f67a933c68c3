/*
 * Serializable root that holds an ordered list of SolutionSection entries.
 */
using System;
using System.Collections.Generic;
using DigIt;

[Serializable]
public class Solution
{
    public List<SolutionSection> sectionList = new List<SolutionSection>();
}
