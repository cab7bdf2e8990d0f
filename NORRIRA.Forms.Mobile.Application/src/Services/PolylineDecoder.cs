/*
 * Decodes an encoded polyline string into latitude/longitude points, with two variants that share
 * one bit scheme. Each character minus 63 carries five data bits plus a 0x20 continuation flag.
 * The gathered bits are zigzag-decoded into a signed delta, which is added to a running total and
 * scaled by 1e5 into degrees. The second variant also handles null input, stops on a cut-off
 * string, logs each point and turns any exception into an empty list.
 */
using System;
using System.Collections.Generic;

namespace NORRIRA.Forms.Mobile.Application.Services;

using NORRIRA.Forms.Mobile.Domain.Entities;
using NORRIRA.Forms.Mobile.Domain.Interfaces;

public class PolylineDecoder
{
    /// <summary>
    /// Expects a non-null string holding whole latitude/longitude pairs; a string that ends inside
    /// a value makes the index run past the end and throw.
    /// </summary>
    public List<LatLng> DecodePolyline(string encoded)
    {
        var result = new List<LatLng>();
        int index = 0, lat = 0, lng = 0;

        while (index < encoded.Length)
        {
            int shift = 0, answer = 0, b;
            do
            {
                b = encoded[index++] - 63;
                answer |= (b & 0x1F) << shift;
                shift += 5;
            } while (b >= 0x20);
            // Odd values are negative: answer 1 (from '@', b = 1) becomes ~0 = -1, and answer 2
            // (from 'A', b = 2) becomes 1, so a delta of 'A' adds 0.00001 degrees.
            int dLat = ((answer & 1) != 0) ? ~(answer >> 1) : (answer >> 1);
            lat += dLat;

            shift = 0;
            answer = 0;
            do
            {
                b = encoded[index++] - 63;
                answer |= (b & 0x1F) << shift;
                shift += 5;
            } while (b >= 0x20);
            int dLng = ((answer & 1) != 0) ? ~(answer >> 1) : (answer >> 1);
            lng += dLng;

            result.Add(new LatLng(lat / 1e5, lng / 1e5));
        }

        return result;
    }
    public List<LatLng> DecodePolyline2(string encodedPolyline)
    {
        var decodedPoints = new List<LatLng>();
    
        if (string.IsNullOrEmpty(encodedPolyline))
        {
            return decodedPoints;
        }

        int index = 0;
        int lat = 0, lng = 0;
        int length = encodedPolyline.Length;

        try 
        {
            while (index < length)
            {
                int shift = 0;
                int result = 0;
            
                do 
                {
                    if (index >= length) break;
                    result |= (encodedPolyline[index] - 63 & 0x1f) << shift;
                    shift += 5;
                    index++;
                } while (encodedPolyline[index - 1] >= 0x5f);

                // A string that ends right after a latitude drops that half point instead of
                // reading past the end.
                if (index >= length) break;

                lat += (result & 1) != 0 ? ~(result >> 1) : (result >> 1);

                shift = 0;
                result = 0;
            
                do 
                {
                    if (index >= length) 
                    {
                        break;
                    }
                    result |= (encodedPolyline[index] - 63 & 0x1f) << shift;
                    shift += 5;
                    index++;
                } while (index < length && encodedPolyline[index - 1] >= 0x5f);
                if (index > length)
                {
                    break;
                }

                lng += (result & 1) != 0 ? ~(result >> 1) : (result >> 1);

                var point = new LatLng(lat * 1e-5, lng * 1e-5);
                Console.WriteLine($"Decoded point: {point.Latitude}, {point.Longitude}");
            
                // A point is labelled END when its last character lies within ten characters of
                // the string end, so several trailing points can be labelled.
                if (decodedPoints.Count == 0 || index >= length - 10)
                {
                    Console.WriteLine($"Important point: {(decodedPoints.Count == 0 ? "START" : "END")} at {point.Latitude}, {point.Longitude}");
                }

                decodedPoints.Add(point);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine($"Error decoding polyline: {ex.Message}");
            return new List<LatLng>();
        }

        return decodedPoints;
    }
    
}
