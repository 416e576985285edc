/*
 * Marker attribute, applicable only to methods, carrying no data.
 */
using System;

[AttributeUsage(AttributeTargets.Method)]
public class UICallback : Attribute
{
}
