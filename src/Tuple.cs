/*
 * Generic tuple structs of one to five items, because .NET 3.5 has no System.Tuple. Each is a
 * value type with settable auto-properties, so assigning one copies it, and default values give
 * every item its type's default.
 */
using System;

///<summary>
///Represents a tuple with 1 component.
///</summary>
public struct Tuple<A>
{
    public Tuple(A item1)
    {
        // Each item is stored exactly as passed; there are no checks, and null is allowed for
        // reference types.
        Item1 = item1;
    }
    public A Item1 { get; set; }
}

///<summary>
///Represents a tuple with 2 components.
///</summary>
public struct Tuple<A, B>
{
    public Tuple(A item1, B item2)
    {
        Item1 = item1;
        Item2 = item2;
    }
    /// <summary>
    /// Setting an item on a tuple read from a property or list indexer won't compile, because that
    /// value is a copy. Read it, change it and store it back.
    /// </summary>
    public A Item1 { get; set; }
    public B Item2 { get; set; }
}

///<summary>
///Represents a tuple with 3 components.
///</summary>
public struct Tuple<A, B, C>
{
    public Tuple(A item1, B item2, C item3)
    {
        Item1 = item1;
        Item2 = item2;
        Item3 = item3;
    }
    public A Item1 { get; set; }
    public B Item2 { get; set; }
    public C Item3 { get; set; }
}

///<summary>
///Represents a tuple with 4 components.
///</summary>
public struct Tuple<A, B, C, D>
{
    public Tuple(A item1, B item2, C item3, D item4)
    {
        Item1 = item1;
        Item2 = item2;
        Item3 = item3;
        Item4 = item4;
    }
    public A Item1 { get; set; }
    public B Item2 { get; set; }
    public C Item3 { get; set; }
    public D Item4 { get; set; }
}

///<summary>
///Represents a tuple with 5 components.
///</summary>
public struct Tuple<A, B, C, D, E>
{
    public Tuple(A item1, B item2, C item3, D item4, E item5)
    {
        Item1 = item1;
        Item2 = item2;
        Item3 = item3;
        Item4 = item4;
        Item5 = item5;
    }
    /// <summary>
    /// Without an Equals override, equality falls back to ValueType.Equals, which compares all
    /// items field by field.
    /// </summary>
    public A Item1 { get; set; }
    public B Item2 { get; set; }
    public C Item3 { get; set; }
    public D Item4 { get; set; }
    public E Item5 { get; set; }
}
