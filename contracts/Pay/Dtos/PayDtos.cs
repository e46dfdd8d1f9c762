using System;

namespace QuaviNia.XTime.SportAnalyse.Pay.Dtos
{
    /// <summary>
    /// Asks WeChat Pay for a JSAPI payment of an order.
    /// </summary>
    public class CreateTenPayOrderRequestDto
    {
        public Guid OrderId { get; set; }

        /// <summary>
        /// The payment (merchant account) to pay through.
        /// </summary>
        public Guid PaymentId { get; set; }
    }

    /// <summary>
    /// Asks DouYin pay for a payment of an order, or for its signature.
    /// </summary>
    public class CreateDouYinOrderRequestDto
    {
        public Guid OrderId { get; set; }

        /// <summary>
        /// The application client (mini app) paying.
        /// </summary>
        public Guid ApplicationClientId { get; set; }

        public Guid PaymentId { get; set; }

        public CreateDouYinOrderRequestDtoMicroAppSchema MicroAppSchema { get; set; }
    }

    /// <summary>
    /// The mini app page an order opens.
    /// </summary>
    public class CreateDouYinOrderRequestDtoMicroAppSchema
    {
        public string Path { get; set; }

        public string ParamsString { get; set; }
    }
}
