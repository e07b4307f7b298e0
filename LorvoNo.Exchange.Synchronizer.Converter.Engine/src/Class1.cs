/*
 * Declares an empty public class that has no members and no behavior.
 */
using System;

namespace LorvoNo.Exchange.Synchronizer.Converter.Engine
{
  public class Class1
  {
  }
}
