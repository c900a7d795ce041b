/*
 * The other name under which the code takes a level's data (BrilarelLevel); levels are made as this
 * type so both names fit.
 */
public class XoobisLevel : BrilarelLevel
{
}
