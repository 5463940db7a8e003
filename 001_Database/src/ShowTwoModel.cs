using System;
using System.Collections.Generic;

/// <summary>
/// A two-speaker cutscene built from one show2 config group: its lines in order, and what runs
/// once the last line is done.
/// </summary>
public class ShowTwoModel
{
    public List<ShowTwoModelData> LstData;
    public Action ActAfterContentDone;
}
