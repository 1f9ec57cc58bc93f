/*
 * Property attribute that stores the enum Type given to its constructor.
 */
using System;
using UnityEngine;

public class EnumListAttribute : PropertyAttribute
{
    public Type enumType;

    public EnumListAttribute(Type enumType)
    {
        this.enumType = enumType;
    }
}
