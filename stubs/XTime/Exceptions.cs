// Stands in for the maker's Site exceptions (QuaviNia.XTime.Site.Exceptions), which are not published.
using Volo.Abp;
using Volo.Abp.Domain.Entities;

namespace QuaviNia.XTime.Site.Exceptions
{
    /// <summary>
    /// A wanted row is not there; answered as not found (404).
    /// </summary>
    public class DataNotExistsErrorException : EntityNotFoundException
    {
        /// <summary>
        /// <paramref name="name"/> names what is missing (an entity or variable name).
        /// </summary>
        public DataNotExistsErrorException(string name)
            : base($"{name} does not exist")
        {
        }
    }

    /// <summary>
    /// A parameter has a wrong value; answered as a business error (403).
    /// </summary>
    public class ParameterValueErrorException : BusinessException
    {
        /// <summary>
        /// <paramref name="paramName"/> names the wrong parameter.
        /// </summary>
        public ParameterValueErrorException(string paramName)
            : base(message: $"The value of parameter {paramName} is invalid")
        {
        }
    }
}
