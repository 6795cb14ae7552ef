/*
 * Rewired controller template for flight pedals, which exposes the left pedal, right pedal and
 * slide as read-only template axes.
 */
using System.Security.Cryptography;
using System.Xml.Schema;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.Serialization;

namespace Rewired
{
    public interface IFlightPedalsTemplate : IControllerTemplate
    {
        IControllerTemplateAxis leftPedal { get; }
        IControllerTemplateAxis rightPedal { get; }
        IControllerTemplateAxis slide { get; }
    }
}
