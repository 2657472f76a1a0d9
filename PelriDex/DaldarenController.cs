/*
 * Exposes call-control operations as GET routes under api/daldaren. Each route takes an extension
 * from the URL and passes it, plus a destination number where needed, to the injected adapter.
 * Success returns 200 with no body. Any adapter exception becomes a 500 response through
 * InternalServerErrorException, whose reason phrase labels the operation. The test route fires a
 * burst of concurrent calls, but only while a debugger is attached.
 */
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Web.Http;

namespace PelriDex
{
    /// <summary>
    /// Every action requires an authenticated user; otherwise Web API answers 401 before the action
    /// runs.
    /// </summary>
    [RoutePrefix("api/daldaren")]
    [Authorize]
    public class DaldarenController : ApiController
    {
        /// <summary>
        /// Supplied by ControllerActivator each time the controller is created.
        /// </summary>
        private readonly IRanComAdapter _ranCom;

        public DaldarenController(IRanComAdapter rancom)
        {
            _ranCom = rancom;
        }

        /// <summary>
        /// The extension reaches the adapter exactly as the raw route string.
        /// </summary>
        [Route("openline/{extension}")]
        [HttpGet]
        public IHttpActionResult OpenLine(string extension)
        {
            try
            {
                _ranCom.OpenLine(extension);
                return Ok();
            }
            catch(Exception ex)
            {
                throw new InternalServerErrorException(ex, "OpenLine");
            }
        }

        /// <summary>
        /// Both values are route strings; for example, GET api/daldaren/makecall/200/5551234 calls
        /// MakeCallFromExt("200", "5551234").
        /// </summary>
        [Route("makecall/{extension}/{destNumber}")]
        [HttpGet]
        public IHttpActionResult MakeCall(string extension, string destNumber)
        {
            try
            {
                _ranCom.MakeCallFromExt(extension, destNumber);
                return Ok();
            }
            catch (Exception ex)
            {
                // The reason phrase here is "Dial" rather than the action name.
                throw new InternalServerErrorException(ex, "Dial");
            }
        }

        [HttpGet]
        [Route("drop/{extension}")]
        public IHttpActionResult Drop(string extension)
        {
            try
            {
                _ranCom.DropCallOnExt(extension);
                return Ok();
            }
            catch (Exception ex)
            {
                throw new InternalServerErrorException(ex, "Drop");
            }
        }

        [HttpGet]
        [Route("answer/{extension}")]
        public IHttpActionResult Answer(string extension)
        {
            try
            {
                _ranCom.AnswerCallOnExt(extension);
                return Ok();
            }
            catch (Exception ex)
            {
                throw new InternalServerErrorException(ex, "Answer");
            }
        }
      
        /// <summary>
        /// The destination number is taken from the second route segment, as in MakeCall.
        /// </summary>
        [Route("transfer/{extension}/{destNumber}")]
        [HttpGet]
        public IHttpActionResult Transfer(string extension, string destNumber)
        {
            try
            {
                _ranCom.TransferCallFromExt(extension, destNumber);
                return Ok();
            }
            catch (Exception ex)
            {
                throw new InternalServerErrorException(ex, "Transfer");
            }
        }

        [HttpGet]
        [Route("completetransfer/{extension}")]
        public IHttpActionResult CompleteTransfer(string extension)
        {
            try
            {
                _ranCom.CompleteTransfer(extension);
                return Ok();
            }
            catch (Exception ex)
            {
                throw new InternalServerErrorException(ex, "CompleteTransfer");
            }
        }

        [HttpGet]
        [Route("test/{extension}")]
        public IHttpActionResult Test(string extension)
        {
            // Without an attached debugger, the route does nothing and still returns 200.
            if (!Debugger.IsAttached)
            {
                return Ok();
            }
            
            try
            {
                // Queues 100 tasks, each dialing "101" from the same extension concurrently; the
                // response returns without waiting for any of them.
                for (var i = 0; i < 100; i++)
                {
                    Task.Run(() =>
                    {
                        try
                        {
                            _ranCom.MakeCallFromExt(extension, "101");
                        }
                        catch (Exception ex)
                        {
                            // Failures inside a task are only written to the console, because
                            // nothing awaits the tasks and the outer catch never sees them.
                            Console.WriteLine("{0} - {1}", DateTime.Now, ex);
                        }
                    });
                }

                return Ok();
            }
            catch (Exception ex)
            {
                throw new InternalServerErrorException(ex, "CompleteTransfer");
            }
        }
    }
}
