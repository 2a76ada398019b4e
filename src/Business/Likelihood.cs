/*
 * Defines likelihoods, which are components with a name and a description, and their collection,
 * which adds nothing to its base.
 */
using Welririx.Core.Business;

namespace Welririx.AssetManagement.Risk.Mgmt
{
    /// <summary>
    /// A likelihood: how likely a risk event is to happen.
    /// </summary>
    public interface ILikelihood : IComponent
    {
        string Name { get; set; }
        string Description { get; set; }
    }

    public interface ILikelihoodCollection : IComponentCollection
    {
    }

    public class Likelihood : Component, ILikelihood
    {
        /// <summary>
        /// LikelihoodKey is on the class only, so code holding an ILikelihood must cast to
        /// Likelihood to read it.
        /// </summary>
        public int LikelihoodKey { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
    }

    public class LikelihoodCollection : ComponentCollection<Likelihood>, ILikelihoodCollection
    {
    }
}
