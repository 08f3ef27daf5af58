/*
 * Empty subclass of the generic HashSet that adds no members or behavior of its own.
 */
using System.Collections.Generic;

public class HashSet_Flash<T> : HashSet<T>
{
}
