using System;
using System.Data;
using System.Threading;
using SimpleShareWPF.Configuration;
using SimpleShareWPF.engine;
using SimpleShareWPF.Helpers;
using SimpleShareWPF.WPFForm.History;

namespace SimpleShareWPF
{
    /// <summary>
    /// The signed-in user's plan as the server tells it: the plan request and the current status
    /// request (recording time and storage), which decides whether the user is a paid user.
    /// </summary>
    public class MyPlan
    {
        private static MyPlan instance;

        public static MyPlan Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MyPlan();
                }
                return instance;
            }
        }

        /// <summary>
        /// Asks the server for the current plan; once it answers, the current status is asked again
        /// so that the plan limits follow the server.
        /// </summary>
        public void GetCurrentPlan()
        {
            try
            {
                SSTransactionManager transmanager = new SSTransactionManager();
                transmanager.getCurrentPlanimage += OnCurrentPlan;
                GetPlanData planData = new GetPlanData();
                Thread th = new Thread(() =>
                {
                    transmanager.EncodeTransaction(planData);
                });
                th.SetApartmentState(ApartmentState.STA);
                th.Start();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MyPlan.GetCurrentPlan ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        private void OnCurrentPlan(bool error, string str)
        {
            if (error)
            {
                Utilityhelper.WriteToLogFile("MyPlan.OnCurrentPlan error:" + str, true, false, Utilityhelper.LogType.Info);
                return;
            }
            GetCurrentStatus_Time_Stograge();
        }

        /// <summary>
        /// Asks the server for the user's recording time limit and storage.
        /// </summary>
        public void GetCurrentStatus_Time_Stograge()
        {
            try
            {
                SSTransactionManager transmanager = new SSTransactionManager();
                transmanager.GetCurrentStatus += CurrentStatus;
                GetCurrentStatus statusData = new GetCurrentStatus();
                Thread th = new Thread(() =>
                {
                    transmanager.EncodeTransaction(statusData);
                });
                th.SetApartmentState(ApartmentState.STA);
                th.Start();
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MyPlan.GetCurrentStatus_Time_Stograge ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }

        /// <summary>
        /// A recording limit of 120 minutes means a paid user, with video annotation and the
        /// YouTube upload; anything else a free one.
        /// </summary>
        private void CurrentStatus(bool error, string str)
        {
            try
            {
                DataSet data = DataTableHelper.GetDataFromJSON(str, "");
                if (data.Tables.Contains("user_storage_details"))
                {
                    DataTable table = data.Tables["user_storage_details"];
                    AppConfig conf = AppConfig.GetInstance();
                    if (conf != null)
                    {
                        conf.General_Video_Recording_Limit = Convert.ToInt32(table.Rows[0]["allowed_video_capture"]);
                        conf.SpaceAvailable = table.Rows[0]["total_consumed_unit"] + "/" + table.Rows[0]["allowed_storage"];
                        bool paid = conf.General_Video_Recording_Limit == 120;
                        // The plan features follow the server's answer alone; they are not stored.
                        conf.VideoAnnotation = paid;
                        conf.YoutubeIntegration = paid;
                        Constant.Constant.PAIDUSER = paid;
                        conf.Application_PaisUser = paid;
                        conf.Store();
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            if (paid)
                                MS_CaptureHistory.Instance.HidePramote();
                            else
                                MS_CaptureHistory.Instance.ShowPramote();
                        }));
                    }
                }
            }
            catch (Exception ex)
            {
                Utilityhelper.WriteToLogFile("MyPlan.CurrentStatus ex:" + ex.Message, true, true, Utilityhelper.LogType.Error);
            }
        }
    }
}
