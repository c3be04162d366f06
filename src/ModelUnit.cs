/*
 * Model subclass that only reports its type as Unit.
 */
using System;
using UnityEngine;

namespace CyreLor
{
    public class ModelUnit : Model
    {
        public override ModelType Type { get { return ModelType.Unit; } }
    }
}
