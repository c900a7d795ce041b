/*
 * The other name of XoobisCleaningTool: the code uses that one.
 */
public class BrilarelCleaningTool : XoobisCleaningTool
{
}
