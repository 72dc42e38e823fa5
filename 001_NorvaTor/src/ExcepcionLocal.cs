/*
 * Exception type that adds no members and is created with or without a message.
 */
using System;
namespace NorvaTor.Core
{
    public class ExcepcionLocal : Exception
    {
        public ExcepcionLocal()
        {
            
        }

        public ExcepcionLocal(string msje) : base(msje)
        {
            
        }
    }
}
