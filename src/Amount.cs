/*
 * Holds powers of ten from 100 up to 10^16 as shared doubles. Auxiliary's number-shortening code
 * compares values against them and divides by them to pick a scale.
 */
using UnityEngine;
using LitJson;
public class Amount {
    static public double 百 = 100;
    static public double 千 = 1000;
    static public double 万 = 10000;
    static public double 十万 = 100000;
    static public double 百万 = 1000000;
    static public double 千万 = 10000000;
    static public double 亿 = 100000000;
    static public double 十亿 = 1000000000;
    static public double 千亿 = 100000000000;
    static public double 万亿 = 1000000000000;
    static public double 千万亿 = 1000000000000000;
    static public double 万万亿 = 10000000000000000;
}
