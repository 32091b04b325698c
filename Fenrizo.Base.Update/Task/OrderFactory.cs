/*
 * Builds the request URLs the update client sends to the server, and tracks one upgrade order
 * through a chain of state objects. UpdateUrlFactory is a lazily created singleton. Its GetReqURL
 * maps a setup status to a control segment, a cmd value and extra query text, then builds the
 * query from the user, device and model data in UpdateTransferParameters. Order holds its current
 * OrderState, and each Exec call lets that state replace itself with the next one. Each state
 * carries the cmd fragment that Order.GetReqURL appends to the factory's URL, so
 * Order.updateParameters must be assigned before that call.
 */
using System;
using System.Text;
using Fenrizo.Base.Update.Task;
using GarsaVex.NaviOneDetector;
using System.Windows.Forms;
using Fenrizo.Base.SeviceProxy;
using Fenrizo.Base.FileOperation.Util;
using GarsaVex.NetWork;
using System.Text.RegularExpressions;
using System.Diagnostics.Contracts;

namespace Fenrizo.Base.Update.Task
{
    public class UpdateUrlFactory
    {
        #region  [单例(通常是堆栈型)]
        /// <summary>
        /// Holds the type passed to the most recent CreateOrder call; because the factory is one
        /// shared instance, each call overwrites it.
        /// </summary>
        private string _OrderType = "";
        /// <summary>
        /// The private constructor leaves Instance as the only way to obtain the factory.
        /// </summary>
        private UpdateUrlFactory() { }
        /// <summary>
        /// Lock object that guards only the first creation of the singleton.
        /// </summary>
        private static object syncRoot = new Object();
        /// <summary>
        /// Marked volatile so a thread that reads instance outside the lock sees a fully
        /// constructed object.
        /// </summary>
        private static volatile UpdateUrlFactory instance;
        public static UpdateUrlFactory Instance
        {
            get
            {
                // The outer null test skips the lock once the instance exists, so later reads cost
                // no locking.
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Re-tested inside the lock so a thread that waited while another created
                        // the instance does not create a second one.
                        if (instance == null)
                            instance = new UpdateUrlFactory();
                    }
                }
                return instance;
            }
        }
        #endregion
        /// <summary>
        /// Stores the order type on the shared factory and returns a new Order, which starts in
        /// OrderPrepUpdateState with status None.
        /// </summary>
        public Order CreateOrder(string orderType)
        {
            this._OrderType = orderType;
            return new Order();
        }

        /// <summary>
        /// 日志输出时隐藏请求中的key
        /// </summary>
        internal static string MaskKey(string url)
        {
            // Null or empty input is returned unchanged, so callers can pass whatever URL they
            // built straight to the log.
            if (string.IsNullOrEmpty(url)) return url;
            // Replaces the value of a key parameter that starts the query or follows an ampersand
            // with three asterisks, up to the next ampersand; for example ?a=1&key=abc&b=2 becomes
            // ?a=1&key=***&b=2. The match is case-sensitive, so only a lowercase key is masked.
            return Regex.Replace(url, "([?&]key=)[^&]*", "$1***");
        }

        /// <summary>
        /// 获取请求Url_套路简单的
        /// </summary>
        /// <param name="updateParameters"></param>
        /// <param name="status"></param>
        /// <param name="isNeedNaviInfo"></param>
        /// <returns></returns>
        public string GetReqURL(UpdateTransferParameters updateParameters, EnumSetupStatus status = EnumSetupStatus.None, bool isNeedNaviInfo = false)
        {
            string url = "";
        
            // Starts from the UrlParameters defaults (navigator control, empty cmd and extra
            // text); the flag and status are then copied from the arguments.
            UrlParameters parameters = new UrlParameters();
           
            parameters.IsNeedNaviInfo = isNeedNaviInfo;
            parameters.SetupStatus = status;
            // Each status picks the control segment, the cmd value and any extra query text. For
            // example, Start gives Ctrl upgrade and CmdPara buy, which the overload renders as
            // ...&cmd=buy; Restore gives Ctrl navigator with no cmd and adds &ac=restore.
            switch (status)
            {
                case EnumSetupStatus.None:  //初始化开始服务
                    parameters.Ctrl = "navigator";
                    break;
                case EnumSetupStatus.Checking:// 询问更新
                    parameters.Ctrl = "upgrade";
                    parameters.CmdPara = "neworder";
                    break;
                case EnumSetupStatus.Start:// 开始下载
                    parameters.Ctrl = "upgrade";
                    parameters.CmdPara = "buy";
                    break;
                case EnumSetupStatus.DownEnd:// 下载完成 开始安装
                    parameters.Ctrl = "upgrade";
                    parameters.CmdPara = "down";
                    break;
                case EnumSetupStatus.CopyEnd:// 安装完成 校验完成
                    parameters.Ctrl = "upgrade";
                    parameters.CmdPara = "install";
                    break;
                case EnumSetupStatus.End:// 本次升级业务完成
                    parameters.Ctrl = "upgrade";
                    parameters.CmdPara = "over";
                    // End and Error force device details on, whatever isNeedNaviInfo the caller
                    // passed; every other case keeps the caller's flag.
                    parameters.IsNeedNaviInfo = true;
                    break;
                case EnumSetupStatus.Cancel:// 取消更新
                    parameters.Ctrl = "upgrade";
                    parameters.CmdPara = "cancel";
                    break;
                case EnumSetupStatus.Error://更新有错误
                    parameters.Ctrl = "navigator";
                    parameters.CmdPara = "";
                    // Because SetupStatus is Error, the overload also appends the error fields,
                    // provided updateParameters.ErrorMsg is not null.
                    parameters.UrlPara = "&ac=upgradefail";
                    parameters.IsNeedNaviInfo = true;
                    break;
                case EnumSetupStatus.Restore:// 开始备份还原
                    parameters.Ctrl = "navigator";
                    parameters.CmdPara = "";
                    parameters.UrlPara = "&ac=restore";
                    break;
                case EnumSetupStatus.Firstaid:
                    parameters.Ctrl = "navigator";
                    parameters.CmdPara = "";
                    parameters.UrlPara = "&ac=firstaid&step=1010";
                    break;
                case EnumSetupStatus.Login:
                    parameters.Ctrl = "navigator";
                    parameters.CmdPara = "";
                    // These empty uid and key parameters come after the UID and key the overload
                    // has already added from the current user.
                    parameters.UrlPara = "&uid=&key=";
                    break;
                case EnumSetupStatus.ReductionEnd:
                    parameters.Ctrl = "navigator";
                    parameters.CmdPara = "";
                    // SetupStatus ReductionEnd also makes the overload append the vername and ver
                    // fields at the end.
                    parameters.UrlPara = "&ac=return&step=5003";
                    break;
                case EnumSetupStatus.Dead:
                    parameters.Ctrl = "navigator";
                    parameters.CmdPara = "";
                    parameters.UrlPara = "&ac=link&step=1004";
                    break;
                case EnumSetupStatus.NotUIID:
                    parameters.Ctrl = "navigator";
                    parameters.CmdPara = "";
                    parameters.UrlPara = "&ac=index&nouiid=1";
                    break;
                // Any status without its own case, such as Copying, falls back to a plain
                // navigator request with no cmd.
                default:
                    parameters.Ctrl = "navigator";
                    parameters.CmdPara = "";
                    break;
            }
            // The overload below does all the assembly and logging, so this method only chooses
            // its inputs.
            url = GetReqURL(updateParameters, parameters);
            return url;
        }

        /// <summary>
        /// 获取请求Url重载
        /// </summary>
        /// <param name="updateParameters"></param>
        /// <param name="urlParameters"></param>
        /// <returns></returns>
        public string GetReqURL(UpdateTransferParameters updateParameters,UrlParameters urlParameters)
        {
            string url = "";
            StringBuilder reqUrl = new StringBuilder();
            // Either argument being null gives an empty string, as does a missing DevItem below;
            // nothing is logged in those cases.
            if (updateParameters == null || urlParameters == null) return string.Empty;
            NavioneInfo m_NaviOne = null;
            if (updateParameters.DevItem != null) 
            {
                m_NaviOne = updateParameters.DevItem;
            }
            if (m_NaviOne == null) return string.Empty;
            NaviModelInfo modelInfo=null ;
            // modelInfo may stay null, and then the order and model fields are left out.
            if (m_NaviOne != null) modelInfo = m_NaviOne.NaviModelInfo;

            // Every URL starts with ApiConfig.urlhead followed by the segment for the control
            // name. Any Ctrl other than upgrade, null included, gets the navigator segment.
            reqUrl.Append(ApiConfig.urlhead);

            if (urlParameters.Ctrl == "navigator")
            {
                reqUrl.Append(ApiConfig.NavStr("navigator", null));
            }
            else if (urlParameters.Ctrl == "upgrade")
                reqUrl.Append(ApiConfig.NavStr("upgrade", null));
            else reqUrl.Append(ApiConfig.NavStr("navigator", null));

            // Identity fields always follow in this order: user id, user key, device id, serial
            // number. Their values are inserted as they are, without escaping.
            reqUrl.AppendFormat("&UID={0}", updateParameters.CurrUser.uid);
            reqUrl.AppendFormat("&key={0}", updateParameters.CurrUser.ukey);
            reqUrl.AppendFormat("&deviceId={0}", m_NaviOne.DevId);
            reqUrl.AppendFormat("&tno={0}", m_NaviOne.SN);

            // cmd is added only when CmdPara is non-empty. The UrlParameters that Order builds
            // have an empty CmdPara, so they get no cmd here.
            if (!string.IsNullOrEmpty(urlParameters.CmdPara)) reqUrl.AppendFormat("&cmd={0}", urlParameters.CmdPara);
            if (!string.IsNullOrEmpty(urlParameters.UrlPara))
            {
                // Extra text that already starts with an ampersand is appended unchanged;
                // otherwise one is prefixed. So ac=restore and &ac=restore produce the same URL.
                if (urlParameters.UrlPara.IndexOf("&") == 0) reqUrl.AppendFormat("{0}", urlParameters.UrlPara);
                else reqUrl.AppendFormat("&{0}", urlParameters.UrlPara);
            }

            // The mac value is read from the cached system ini setting named Mac on every request.
            reqUrl.AppendFormat("&mac={0}", SystemIniCacheManager.GetSystemIniStrConfigValue("Mac"));
            if (urlParameters.IsNeedNaviInfo)
            {
                reqUrl.AppendFormat("&ver={0}", m_NaviOne.Ver);
                reqUrl.AppendFormat("&ano={0}", m_NaviOne.ASN);
                reqUrl.AppendFormat("&type={0}", m_NaviOne.DevType);
                reqUrl.AppendFormat("&cameraverNO={0}", m_NaviOne.CameraVersion);
                reqUrl.AppendFormat("&spikeverNO={0}", m_NaviOne.spVer);
                reqUrl.AppendFormat("&cardCapacity={0}", m_NaviOne.CardCapacity);
                reqUrl.AppendFormat("&allMapVersion={0}", m_NaviOne.allMapVersion);
                // An empty Pixel is overwritten with 800x480 on the device object itself, so later
                // reads of Pixel also see this default.
                if (string.IsNullOrEmpty(m_NaviOne.Pixel)) m_NaviOne.Pixel = "800x480";
                reqUrl.AppendFormat("&resolution={0}", m_NaviOne.Pixel);
                // Names pass through Uri.EscapeDataString, so spaces and non-ASCII characters are
                // percent-encoded.
                if (!string.IsNullOrEmpty( m_NaviOne.DevName)) reqUrl.AppendFormat("&machineName={0}", Uri.EscapeDataString(m_NaviOne.DevName));
            }

            if (modelInfo != null)
            {
                reqUrl.AppendFormat("&OrderId={0}", modelInfo.orderid);
                reqUrl.AppendFormat("&newver={0}",modelInfo.newver);
                reqUrl.AppendFormat("&newspver={0}", modelInfo.newspver);
                reqUrl.AppendFormat("&newcameraver={0}", modelInfo.newcameraver);
                if(!string.IsNullOrEmpty(modelInfo.modelName)) reqUrl.AppendFormat("&machineName={0}", Uri.EscapeDataString(modelInfo.modelName));
                reqUrl.AppendFormat("&modelName={0}", modelInfo.modelType);
            }
          
            if (urlParameters.SetupStatus == EnumSetupStatus.Error && updateParameters.ErrorMsg != null)
            {
               
                // IsReduction is 2 when the first error happened during Copying, and 1 for any
                // other first status.
                reqUrl.AppendFormat("&IsReduction={0}", updateParameters.ErrorFirstStatus == EnumSetupStatus.Copying ? "2" : "1");
                reqUrl.AppendFormat("&errorCode={0}", updateParameters.ErrorCode);
                reqUrl.AppendFormat("&errorMsg={0}", Uri.EscapeDataString(updateParameters.ErrorMsg));
                if (!string.IsNullOrEmpty(m_NaviOne.DevName)) reqUrl.AppendFormat("&machineType={0}", m_NaviOne.DevName);
            }

            // ReductionEnd appends a fixed vername text and the device's current map version at
            // the end of the query.
            if (urlParameters.SetupStatus == EnumSetupStatus.ReductionEnd)
            {
                reqUrl.AppendFormat("&vername={0}", "版本名称暂时没有，更多中增加还原后考虑");
                reqUrl.AppendFormat("&ver={0}", m_NaviOne.Ver);
            }

            url = reqUrl.ToString();
            // The request log receives the masked copy, while the caller gets the URL with the
            // real key.
            FileLog.ReqLog("OrderFactory.cs UpdateUrlFactory.GetReqURL", MaskKey(url));
            return url;
        }
    }

    #region  [订单类]
    /// <summary>
    /// Context of the state pattern. It forwards Exec, Cancle and GetOrderString to its current
    /// OrderState, and states install their successor through SetState.
    /// </summary>
    public class Order
    {
        /// <summary>
        /// Set to OrderPrepUpdateState by the constructor, then replaced by the states themselves
        /// through SetState.
        /// </summary>
        OrderState _orderState;
        /// <summary>
        /// Must be assigned by the caller before GetReqURL; while it is null, the factory returns
        /// an empty string.
        /// </summary>
        public UpdateTransferParameters updateParameters;
        public void  SetState(OrderState orderState)
        {
            this._orderState = orderState;

        }
        NavioneInfo _naviOne;
        public void SetNaviOne(NavioneInfo naviOne)
        {
            this._naviOne = naviOne;

        }
        public Order()
        {
            // The GUID only tags the console trace of this order's creation.
            string strtemp=Guid.NewGuid().ToString();
            // Every new order starts in the preparing state with status None; a following
            // Exec(None) moves it to the buy step.
            this._orderState = new OrderPrepUpdateState(EnumSetupStatus.None, this);
            Console.WriteLine(strtemp + " 初始状态" + _orderState.ToString());
            Console.WriteLine("---------------------------------------------");
        }


        public string GetReqURL()
        {
            string url = "";
            // In the preparing state the request goes to navigator with device details; in any
            // later state it goes to upgrade without them.
            UrlParameters parameters = new UrlParameters("navigator",true);
            if (!(_orderState is OrderPrepUpdateState)) parameters = new UrlParameters("upgrade");
            url = UpdateUrlFactory.Instance.GetReqURL(updateParameters, parameters);

            string modelname = "";
            // The state's cmd fragment is appended after the whole factory URL; for example, in
            // OrderCreateState the result ends ...&mac=...&cmd=buy. modelname is empty, so it adds
            // nothing.
            url = string.Format("{0}{1}{2}",url,_orderState.CmdPara,modelname); 
            Console.WriteLine(UpdateUrlFactory.MaskKey(url));
            FileLog.WriteLog("GetReqURL", UpdateUrlFactory.MaskKey(url));
            return url;
        }
        public void Exec(EnumSetupStatus status)
        {
            // The current state decides whether this status moves the order on. A status it does
            // not handle only replaces the state's stored status.
            _orderState.Exec(status);
        }

        public void Cancle()
        {
            // Whether anything happens depends on the current state: CanCancle in the base, or an
            // override that refuses.
            _orderState.Cancle();
        }

        public string GetOrderString()
        {
            return _orderState.ToString();
        }
    }

    /// <summary>
    /// Base of the order states. Each state keeps its owning order, the last status it was given
    /// and the cmd fragment it adds in Order.GetReqURL.
    /// </summary>
    public abstract class OrderState
    {
        /// <summary>
        /// Back reference that Exec and Cancle use to install the next state on the order.
        /// </summary>
        public Order _order;
        /// <summary>
        /// Last status passed to Exec, or copied from the previous state on a transition; CanCancle
        /// reads it.
        /// </summary>
        public EnumSetupStatus _status;
        public abstract void Exec(EnumSetupStatus status);

        /// <summary>
        /// Holds the leading &amp;cmd= as well, e.g. &amp;cmd=buy, because Order appends it to the
        /// URL with no separator.
        /// </summary>
        protected string _cmdPara = "";
        public string CmdPara
        {
            get { return _cmdPara; }
        }
        protected OrderState() { }
        public virtual bool CanCancle()//能否调用这个函数
        {
            // Cancelling is allowed only while the stored status is Start or Checking. A state
            // created by Exec(None) copies None, so it cannot be cancelled until an Exec(Start) or
            // Exec(Checking) call has stored one of those.
            if (_status == EnumSetupStatus.Start || _status == EnumSetupStatus.Checking) return true;
            return false;
        }
        /// <summary>
        /// Declared virtual rather than override, so it hides object.ToString and runs only through
        /// an OrderState-typed reference, which is how Order calls it. Example output: " CmdPara
        /// &amp;cmd=buy status Start".
        /// </summary>
        public virtual string ToString()
        {
            return " CmdPara " + this._cmdPara + " status " + Enum.GetName(_status.GetType(), _status);
        }
        public virtual void Cancle()
        {
            // The cancel state copies this state's order and status and replaces the command with
            // &cmd=cancel.
            if (this.CanCancle()) _order.SetState(new OrderCancelState(this));
        }
    }

    /// <summary>
    /// 准备开始升级状态名
    /// </summary>
    public class OrderPrepUpdateState : OrderState
    {
        public OrderPrepUpdateState(OrderState orderState)
        {
            this._status = orderState._status;
            this._order = orderState._order;
            this._cmdPara = "&cmd=neworder";
        }


        /// <summary>
        /// Used by Order's constructor to create the first state of every order.
        /// </summary>
        public OrderPrepUpdateState(EnumSetupStatus status, Order order)
        {
            this._status = status;
            this._order = order;
            this._cmdPara = "&cmd=neworder";
        }

        /// <summary>
        /// Exec(None) moves to OrderCreateState, and Exec(Error) moves to OrderErrorState. Any
        /// other status, e.g. Checking, stays here with that status stored, which is what lets
        /// Cancle succeed.
        /// </summary>
        public override void Exec(EnumSetupStatus status)
        {
            this._status = status;
            if (status == EnumSetupStatus.None) _order.SetState(new OrderCreateState(this));
            else if (status == EnumSetupStatus.Error) _order.SetState(new OrderErrorState(this));

        }

        public override void Cancle()
        {
            if (this.CanCancle()) _order.SetState(new OrderCancelState(this));
        }
    }

    /// <summary>
    /// 创建订单
    /// </summary>
    public class OrderCreateState : OrderState
    {
        public OrderCreateState(OrderState orderState)
        {
            this._status = orderState._status;
            this._order = orderState._order;
            this._cmdPara = "&cmd=buy";
        }

        public OrderCreateState(EnumSetupStatus status, Order order)
        {
            this._status = status;
            this._order = order;
            this._cmdPara = "&cmd=buy";
        }
        /// <summary>
        /// Error leads to OrderErrorState and DownEnd leads to DownEndState; any other status, such
        /// as Start, only updates the stored status.
        /// </summary>
        public override void Exec(EnumSetupStatus status)
        {
            this._status = status;
            if (status == EnumSetupStatus.Error) _order.SetState(new OrderErrorState(this));
            else if (status == EnumSetupStatus.DownEnd) _order.SetState(new DownEndState(this));
        }
    }




    /// <summary>
    /// 下载已经完成
    /// </summary>
    public class DownEndState : OrderState
    {
        public DownEndState(OrderState orderState)
        {
            this._status = orderState._status;
            this._order = orderState._order;
            this._cmdPara = "&cmd=down";
        }

        public DownEndState(EnumSetupStatus status, Order order)
        {
            this._status = status;
            this._order = order;
            this._cmdPara = "&cmd=down";
        }
        /// <summary>
        /// CopyEnd moves to OrderGetAnoState, whose command is install; Error moves to
        /// OrderErrorState.
        /// </summary>
        public override void Exec(EnumSetupStatus status)
        {
            this._status = status;
            if (status == EnumSetupStatus.Error) _order.SetState(new OrderErrorState(this));
            else if (status == EnumSetupStatus.CopyEnd) _order.SetState(new OrderGetAnoState(this));
        }
    }
    /// <summary>
    /// 安装已经完成
    /// </summary>
    public class InstallOverState : OrderState
    {
        public InstallOverState(OrderState orderState)
        {
            this._status = orderState._status;
            this._order = orderState._order;
            this._cmdPara = "&cmd=activate";
        }

        public InstallOverState(EnumSetupStatus status, Order order)
        {
            this._status = status;
            this._order = order;
            this._cmdPara = "&cmd=activate";
        }
        /// <summary>
        /// End moves to the final OrderOverState (&amp;cmd=over); Error moves to OrderErrorState.
        /// </summary>
        public override void Exec(EnumSetupStatus status)
        {
            this._status = status;
            if (status == EnumSetupStatus.Error) _order.SetState(new OrderErrorState(this));
            else if (status == EnumSetupStatus.End) _order.SetState(new OrderOverState(this));
        }
    }




    /// <summary>
    /// 下载已经完成,已经安装完成
    /// </summary>
    public class OrderGetAnoState : OrderState
    {

        public OrderGetAnoState(OrderState orderState)
        {
            this._status = orderState._status;
            this._order = orderState._order;
            this._cmdPara = "&cmd=install";
        }

        public OrderGetAnoState(EnumSetupStatus status, Order order)
        {
            this._status = status;
            this._order = order;
            this._cmdPara = "&cmd=install";
        }
        public override void Exec(EnumSetupStatus status)
        {
            this._status = status;
            // Either CopyEnd or End moves to InstallOverState (&cmd=activate), so the CopyEnd that
            // led here repeated once is enough to advance.
            if (status == EnumSetupStatus.Error) _order.SetState(new OrderErrorState(this));
            else if (status == EnumSetupStatus.CopyEnd || status == EnumSetupStatus.End) _order.SetState(new InstallOverState(this));
        }


        /// <summary>
        /// Cancellation is refused in this state: the call only writes a console line, whatever the
        /// stored status.
        /// </summary>
        public override void Cancle()
        {
            Console.WriteLine("-------------------此时不可取消--------------------------");
        }
    }

    /// <summary>
    /// 下载已经完成,已经安装完成,获得Ano已经完成
    /// </summary>
    public class OrderOverState : OrderState
    {

        public OrderOverState(OrderState orderState)
        {
            this._status = orderState._status;
            this._order = orderState._order;
            this._cmdPara = "&cmd=over";
        }

        public OrderOverState(EnumSetupStatus status, Order order)
        {
            this._status = status;
            this._order = order;
            this._cmdPara = "&cmd=over";
        }
        /// <summary>
        /// Final state: Exec only stores the status and writes a trace, so the order never leaves
        /// it through Exec.
        /// </summary>
        public override void Exec(EnumSetupStatus status)
        {
            this._status = status;
            Console.WriteLine("---------------------------------------------");
            Console.WriteLine("订单完成 " + status.ToString()+" _cmdPara "+this._cmdPara);
            Console.WriteLine("---------------------------------------------");
        }
        public override void Cancle()
        {
            Console.WriteLine("-------------------此时不可取消--------------------------");
        }
    }

    /// <summary>
    /// 订单已取消
    /// </summary>
    public class OrderCancelState : OrderState
    {

        public OrderCancelState(OrderState orderState)
        {
            this._status = orderState._status;
            this._order = orderState._order;
            this._cmdPara = "&cmd=cancel";
        }

        public OrderCancelState(EnumSetupStatus status, Order order)
        {
            this._status = status;
            this._order = order;
            this._cmdPara = "&cmd=cancel";
        }
        /// <summary>
        /// Exec only records the status and traces it; no status moves a cancelled order elsewhere.
        /// </summary>
        public override void Exec(EnumSetupStatus status)
        {
            this._status = status;
            Console.WriteLine("---------------------------------------------");
            Console.WriteLine("订单取消 " + status.ToString()+" _cmdPara "+this._cmdPara);
            Console.WriteLine("---------------------------------------------");
        }
    }

    /// <summary>
    /// 订单出错
    /// </summary>
    public class OrderErrorState : OrderState
    {

        public OrderErrorState(OrderState orderState)
        {
            this._status = orderState._status;
            this._order = orderState._order;
            // Keeps the command of the state it replaced; for example, an error raised in
            // OrderCreateState keeps &cmd=buy. Its status is Error, copied from that state's Exec,
            // so the inherited Cancle does nothing here.
            this._cmdPara = orderState.CmdPara;
        }

        public override void Exec(EnumSetupStatus status)
        {
            this._status = status;
            Console.WriteLine("---------------------------------------------");
            Console.WriteLine("订单出错 " + status.ToString()+" _cmdPara "+this._cmdPara);
            Console.WriteLine("---------------------------------------------");
        }
    }
    #endregion

    #region 工厂类

    public class ServiceProxyFactory
    {
    }
    #endregion

}
