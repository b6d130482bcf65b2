/*
 * Returns a dictionary mapping each Type to a bool flag for changing steps.
 */
using System;
using System.Collections.Generic;

namespace SeguroApp.Infrastructure.Interfaces
{
    public interface IChangeStep
    {
        IDictionary<Type, bool> ChangeStep();
    }
}
