/*
 * Empty marker attribute; its constructor accepts a Type but stores nothing.
 */
using System;
using UnityEngine;

public sealed class MonoPInvokeCallbackAttribute : System.Attribute
{
  public MonoPInvokeCallbackAttribute(System.Type type) {}
}
