/*
 * Drives a progress value from _minValue to _maxValue on a DispatcherTimer. It eases the value
 * toward a target that callers move with SetStepValue, and finishes it quickly once Done is
 * called. Start resets the value and creates the timer, and each Timer_Tick moves the value and
 * raises ProgressValueChanged. Reaching the maximum raises Completed after Stop has dropped the
 * timer. Start, Stop, SetStepValue and Done touch the shared fields under lock(this), while
 * Timer_Tick reads them without the lock on the dispatcher thread that called Start. A new run
 * needs another Start, since completion leaves _timer null.
 */
using System;
using System.Windows.Threading;

namespace VideoFormatConvert.Tool
{
    /// <summary>
    /// 进度条控制
    /// </summary>
    public class ProgressValueCalc
    {
        /// <summary>
        /// 进度条完成事件
        /// </summary>
        public event EventHandler Completed;

        /// <summary>
        /// 进度条数值改变事件
        /// </summary>
        public event EventHandler<ProgressValueChangedEventArgs> ProgressValueChanged;

        /// <summary>
        /// 定时器
        /// </summary>
        private DispatcherTimer _timer;

        /// <summary>
        /// 进度条最大值
        /// </summary>
        private double _maxValue = 100;

        /// <summary>
        /// 进度条最小值
        /// </summary>
        private double _minValue;

        /// <summary>
        /// 定时器刷新间隔
        /// </summary>
        private double _intervalMs = 5;

        /// <summary>
        /// 当前步数的进度值
        /// </summary>
        private double _stepValue;

        /// <summary>
        /// 当前进度值
        /// </summary>
        private double _curValue;

        /// <summary>
        /// 当前步数预估时间（毫秒）
        /// </summary>
        private double _estimatedMs;

        /// <summary>
        /// 当前步数已过去的时间（毫秒）
        /// </summary>
        private double _consumedMs;

        /// <summary>
        /// 进度条完成标志
        /// </summary>
        private bool _completedFlag;

        /// <summary>
        /// 开启定时器控制进度条
        /// </summary>
        public void Start()
        {
            // The unlocked check returns early in the common case; the second check inside the
            // lock keeps two racing callers from each creating a timer.
            if (_timer is not null)
            {
                return;
            }
            lock (this)
            {
                if (_timer is not null)
                {
                    return;
                }
                // With no estimate set yet, a step is assumed to take 10,000 ms.
                if (_estimatedMs <= 0)
                {
                    _estimatedMs = 10 * 1000;
                }
                _consumedMs = 0;
                _completedFlag = false;
                // Start leaves _stepValue as it was, so after a finished run the target is still
                // _maxValue until SetStepValue lowers it.
                _curValue = _minValue;
                // DispatcherTimer raises Tick on the dispatcher of the thread running this line,
                // so Start must be called from a thread with a running dispatcher, normally the UI
                // thread.
                _timer = new DispatcherTimer();
                _timer.Tick += Timer_Tick;
                _timer.Interval = TimeSpan.FromMilliseconds(_intervalMs);
                _timer.Start();
            }
        }

        /// <summary>
        /// 停止进度控制
        /// </summary>
        public void Stop()
        {
            // Stop only drops the timer; the current value, step and flags stay until Start resets
            // them.
            if (_timer is null)
            {
                return;
            }
            lock (this)
            {
                if (_timer is null)
                {
                    return;
                }
                _timer.Stop();
                _timer = null;
            }
        }

        /// <summary>
        /// 设置进度值
        /// </summary>
        /// <param name="value">进度值</param>
        /// <param name="estimatedMs">当前步数预估时间（毫秒）</param>
        public void SetStepValue(double value, double estimatedMs)
        {
            lock (this)
            {
                _consumedMs = 0;
                _estimatedMs = estimatedMs;
                // Keeps totalRefreshCount in Timer_Tick at least 1, so a single tick never moves
                // past the target.
                if (_estimatedMs < _intervalMs)
                {
                    //预估时间不低于定时器刷新间隔
                    _estimatedMs = _intervalMs;
                }
                // Values above the maximum are clamped. A target below the current value is
                // stored, but the bar then stays where it is, because Timer_Tick only moves
                // forward.
                if (value > _maxValue)
                {
                    value = _maxValue;
                }
                _stepValue = value;
            }
        }

        /// <summary>
        /// 完成
        /// </summary>
        public void Done()
        {
            lock (this)
            {
                // Done overrides any pending step, and from the next tick the bar runs out in
                // fixed jumps regardless of _estimatedMs.
                _stepValue = _maxValue;
                _completedFlag = true;
            }
        }

        /// <summary>
        /// 进度条刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Timer_Tick(object sender, EventArgs e)
        {
            var beforeValue = _curValue;
            _consumedMs += _intervalMs;

            if (_completedFlag)
            {
                //全部完成的情况：按固定的时间间隔在进度条上走完
                //10个定时器间隔后，走完进度条
                const int CompleteInterval = 10;
                //每个间隔走的步数
                var step = _maxValue / CompleteInterval;

                // Each jump is a tenth of _maxValue from wherever the bar stands: from 37 with a
                // maximum of 100 it goes 47, 57 … 97, then 107 is clamped to 100, which raises the
                // last change and Completed.
                _curValue += step;
                if (_curValue >= _maxValue)
                {
                    _curValue = _maxValue;
                }

                if (beforeValue != _curValue)
                {
                    OnProgressValueChanged(_curValue);
                    if (_curValue >= _maxValue)
                    {
                        OnCompleted();
                    }
                }
                return;
            }
            // Outside Done, Completed fires only here, once an earlier step has carried the value
            // up to _maxValue.
            if (_curValue >= _maxValue)
            {
                //进度条已走满，通知控件进度完成
                _curValue = _maxValue;
                OnProgressValueChanged(_curValue);
                OnCompleted();
                return;
            }
            // Each tick covers a fixed share of the remaining distance, so the motion slows as the
            // target nears. For example, target 50 from 0 with 1000 ms estimated and a 5 ms
            // interval gives 200 refreshes, so the first tick moves 0.25 and the second 49.75 /
            // 200 ≈ 0.249.
            if (_curValue <= _stepValue)
            {
                //当前步数未完成，按预估时间在进度条上走
                var distance = _stepValue - _curValue;
                //总的定时器刷新次数
                var totalRefreshCount = this._estimatedMs / this._intervalMs;
                //折算每次定时器刷新在进度条上走的步数
                var step = distance / totalRefreshCount;

                _curValue += step;
                if (_curValue >= _stepValue)
                {
                    _curValue = _stepValue;
                }
            }
            if (beforeValue != _curValue)
            {
                OnProgressValueChanged(_curValue);
            }
        }

        /// <summary>
        /// 进度条完成事件
        /// </summary>
        private void OnCompleted()
        {
            // Stop runs before the handlers, so a Completed handler that calls Start gets a fresh
            // timer instead of an early return.
            Stop();
            Completed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// 进度条数值改变事件
        /// </summary>
        /// <param name="value"></param>
        private void OnProgressValueChanged(double value)
        {
            ProgressValueChanged?.Invoke(this, new ProgressValueChangedEventArgs(value));
        }
    }

    /// <summary>
    /// Carries the value as it stands after a tick, already clamped to the range.
    /// </summary>
    public class ProgressValueChangedEventArgs : EventArgs
    {
        public double Value { get; }

        public ProgressValueChangedEventArgs(double value)
        {
            Value = value;
        }
    }
}
